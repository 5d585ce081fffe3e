// Stand-in for Windows Phone's System.IO.IsolatedStorage.IsolatedStorageSettings, which no package
// serves off the phone. It is compiled only into the build and tests on this machine; the phone app
// uses the real one. The settings are kept in a file of the user's isolated store, each value with
// its type, so that what one run saves comes back in the next.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// The phone's class is a full IDictionary&lt;string, object&gt; with Add, Remove, Contains,
    /// Count, Keys and Values; this stub has only the indexer, TryGetValue, Clear and Save.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings.xml";

        private static IsolatedStorageSettings applicationSettings;

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    applicationSettings.Load();
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return this.values[key]; }
            set { this.values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (this.values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        public void Clear()
        {
            this.values.Clear();
        }

        public void Save()
        {
            var root = new XElement("settings");
            foreach (var pair in this.values)
            {
                var value = new XDocument();
                using (var writer = value.CreateWriter())
                {
                    new DataContractSerializer(pair.Value.GetType()).WriteObject(writer, pair.Value);
                }
                root.Add(new XElement("setting",
                    new XAttribute("key", pair.Key),
                    new XAttribute("type", pair.Value.GetType().AssemblyQualifiedName),
                    value.Root));
            }

            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (var stream = store.CreateFile(FileName))
            {
                root.Save(stream);
            }
        }

        private void Load()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                {
                    foreach (var setting in XDocument.Load(stream).Root.Elements("setting"))
                    {
                        var serializer = new DataContractSerializer(Type.GetType(setting.Attribute("type").Value));
                        using (var reader = setting.Elements().First().CreateReader())
                        {
                            this.values[setting.Attribute("key").Value] = serializer.ReadObject(reader);
                        }
                    }
                }
            }
        }
    }
}
