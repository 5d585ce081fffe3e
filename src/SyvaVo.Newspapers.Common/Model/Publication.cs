/*
 * Newspaper model whose Id, Title and Url setters raise PropertyChanged with the property's name,
 * and only when the new value differs from the stored one. Data bindings therefore refresh only on
 * real changes.
 */
using System;
using System.ComponentModel;

namespace SyvaVo.Newspapers.Common.Model
{
    public class Publication : INotifyPropertyChanged
    {
        private Guid _id;
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning an equal value is a no-op and raises no event.
                if (value != _id)
                {
                    _id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (value != _title)
                {
                    _title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        private System.Uri _url;
        public System.Uri Url
        {
            get
            {
                return _url;
            }
            set
            {
                if (value != _url)
                {
                    _url = value;
                    NotifyPropertyChanged("Url");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check makes raising the event a no-op when nothing is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            // Example: Title "A" gives "Id: " followed by the Guid, then ", Title: A".
            return "Id: " + Id + ", Title: " + Title;
        }
    }
}
