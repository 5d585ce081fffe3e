/*
 * Holds observable lists for data binding and fills them from an XML newspaper catalogue. LoadData
 * must run first: it loads stored settings, rebuilds the frequency history from the saved id list,
 * and parses national publications into a title-sorted list and regional ones into regions. It
 * then restores the chosen region from application settings and ranks the favourites. Every parsed
 * publication also goes into AllNewspapers, which ReloadFavorites joins against frequency counts.
 * RegisterHit records a reading and re-ranks the favourites at once, and changing SelectedRegion
 * saves its id and refills RegionalNewspapers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using SyvaVo.Newspapers.Cn.Model;


namespace SyvaVo.Newspapers.Common.Model
{
    public class MainViewModel : INotifyPropertyChanged
    {
        Region _selectedRegion = null;



        public MainViewModel()
        {
            this.NationalNewspapers = new System.Collections.ObjectModel.ObservableCollection<Publication>();
            this.Regions = new System.Collections.ObjectModel.ObservableCollection<Region>();
            this.RegionalNewspapers = new System.Collections.ObjectModel.ObservableCollection<Publication>();
            this.FavoriteNewspapers = new System.Collections.ObjectModel.ObservableCollection<Publication>();
            this.AllNewspapers = new System.Collections.ObjectModel.ObservableCollection<Publication>();

            this.Settings = new SettingsViewModel();
        }

        public System.Collections.ObjectModel.ObservableCollection<Publication> NationalNewspapers { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Region> Regions { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Publication> RegionalNewspapers { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Publication> FavoriteNewspapers { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Publication> AllNewspapers { get; private set; }
        public SettingsViewModel Settings { get; private set; }


        public Region SelectedRegion
        {
            get
            {
                return _selectedRegion;
            }

            set
            {
                // Assigning the region that is already selected does nothing: no settings write,
                // no list rebuild and no change notification.
                if (value != _selectedRegion)
                {
                    _selectedRegion = value;

                    IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                    // The id is stored under the same key that LoadData reads, so the region is
                    // restored the next time data is loaded.
                    settings["selectedRegion"] = _selectedRegion.Id;

                    // The regional list is replaced wholesale and keeps the region's own
                    // publication order rather than sorting by title.
                    RegionalNewspapers.Clear();
                    foreach (var publication in _selectedRegion.Publications)
                    {
                        RegionalNewspapers.Add(publication);
                    }
                    NotifyPropertyChanged("SelectedRegion");
                }
            }
        }
        public bool IsDataLoaded
        {
            get;
            private set;
        }



        public void RegisterHit(Publication publication)
        {
            // The hit goes into the history shared through Settings, and the favourites are
            // rebuilt after every hit so they reflect the newest counts.
            this.Settings.FrequencyHistory.Register(publication.Id);
            this.ReloadFavorites();
        }



        private void ReloadFavorites()
        {
            FrequencyInfo[] frequencies = this.Settings.FrequencyHistory.GetFrequencies();

            // The join keeps only ids that match a loaded publication, so history entries for
            // unknown ids drop out. Equal counts are ordered by title; for example, counts A:3,
            // C:1, B:1 give A, B, C.
            var query = from item in frequencies
                        join publication in this.AllNewspapers on item.NewsSourceId equals publication.Id
                        orderby item.Frequency descending, publication.Title ascending
                        select publication;

            Publication[] publications = query.ToArray();

            this.FavoriteNewspapers.Clear();
            foreach (Publication publication in publications)
            {
                this.FavoriteNewspapers.Add(publication);
            }
        }



        public Publication[] SortList(IList<Publication> items)
        {
            // OrderBy is stable, so publications with equal titles keep their input order.
            return items.OrderBy(v => v.Title).ToArray();
        }



        public void LoadData(XDocument newspapersDocument)
        {

            // Settings are loaded before the history is built because the saved id list is read
            // from them.
            this.Settings.LoadData();


            // A fresh history of depth 100 replaces any earlier one, so only the last 100 saved
            // hits count.
            this.Settings.FrequencyHistory = new FrequencyHistory(100);
            this.Settings.FrequencyHistory.Load(this.Settings.GetHistory());


            List<Publication> items = new List<Publication>();
            foreach (var item in 
                newspapersDocument.Element("publications").Element("nationalNewspapers").Elements("publication"))
            {
                Publication publication = ParsePublication(item);
                items.Add(publication);
                // National publications enter AllNewspapers in document order and enter
                // NationalNewspapers only after sorting by title.
                this.AllNewspapers.Add(publication);
            }

            foreach (var item in this.SortList(items))
            {
                this.NationalNewspapers.Add(item);
            }


            
            foreach (var item in
                newspapersDocument.Element("publications").Element("regionalNewspapers").Elements("region"))
            {
                // A missing id or title attribute, or an id that is not numeric, makes this throw.
                Region region = new Region()
                {
                    Id = int.Parse(item.Attribute("id").Value),
                    Title = item.Attribute("title").Value
                };

                foreach (var publicationElement in item.Elements("publication"))
                {
                    Publication publication = ParsePublication(publicationElement);
                    region.Publications.Add(publication);
                    // Regional publications are also added to AllNewspapers so they can be ranked
                    // among the favourites.
                    this.AllNewspapers.Add(publication);
                }
                
                this.Regions.Add(region);
            }

            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            int selectedRegionId;
            if (!settings.TryGetValue("selectedRegion", out selectedRegionId))
            {
                // When no region has been saved yet, region id 11 is used.
                selectedRegionId = 11;
            }
            // First throws if no loaded region has this id. Assigning through the property runs
            // the setter, which also saves the id and fills RegionalNewspapers.
            this.SelectedRegion = this.Regions.Where(r => r.Id == selectedRegionId).First();

            // Favourites are ranked only after both national and regional publications are in
            // AllNewspapers, because the join needs every publication present.
            this.ReloadFavorites();

            this.IsDataLoaded = true;
        }



        private static Publication ParsePublication(XElement newspaper)
        {
            // Each element must carry id, title and url attributes; Guid.Parse and the Uri
            // constructor throw on malformed values.
            return new Publication()
            {
                Id = Guid.Parse(newspaper.Attribute("id").Value),
                Title = newspaper.Attribute("title").Value,
                Url = new Uri(newspaper.Attribute("url").Value)
            };
        }



        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
