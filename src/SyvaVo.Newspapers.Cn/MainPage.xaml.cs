/*
 * Main pivot page showing favorite, national and regional newspaper lists bound to the shared
 * App.ViewModel. Tapping a publication opens its URL in the browser and records a hit. A context
 * menu removes a favorite and its frequency history. On leaving, the page saves the pivot index,
 * each list's scroll offset and the region id in its State. On return it restores them, deferring
 * each scroll until that list's Loaded event, and skips the regional offset if the region has
 * changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using SyvaVo.Newspapers.Common.Model;
using Microsoft.Phone.Tasks;
using System.Windows.Navigation;
using InneractiveAdSDK;
using SyvaVo.Newspapers.Cn.Model;
namespace SyvaVo.Newspapers.Cn
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Keys into the page State. Pivot index and region id are stored as int, and scroll
        /// offsets as double, matching the unboxing casts in OnNavigatedTo.
        /// </summary>
        private const string ActivePivotIndexKey = "ActivePivotIndex";
        private const string NationalScrollPositionKey = "NationalScrollPosition";
        private const string RegionalScrollPositionKey = "RegionalScrollPosition";
        private const string FavoritesScrollPositionKey = "FavoritesScrollPosition";
        private const string ActiveRegionIdKey = "ActiveRegionId";

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Set the data context of the page to the view model
            DataContext = App.ViewModel;
            // Reacts to a region change made on the ChangeRegion page while this page is still
            // alive.
            App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            this.Loaded += MainPage_Loaded;
            // Any failure while displaying the ad banner is swallowed so the page is still built.
            try
            {
                var adProperties = new Dictionary<InneractiveAd.IaOptionalParams, string>();

                InneractiveAd.DisplayAd(
                    "YOUR_INNERACTIVE_APP_ID", InneractiveAd.IaAdType.IaAdType_Banner,
                    BottomGrid, 120, adProperties);
            }
            catch
            {
            }

            // Data must be parsed before the favorites count and SelectedRegion are read below.
            App.LoadDataIfNeeded();
            if (App.ViewModel.FavoriteNewspapers.Count == 0)
            {
                // Show current region when there are no favorite newspapers
                MainPivot.SelectedItem = NationalPivot;
            }
            // Needs App.ViewModel.SelectedRegion to be set after loading; SetRegionTitle reads its
            // Title without a null check.
            SetRegionTitle();
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names arrive as strings; only a SelectedRegion change is handled here.
            if (e.PropertyName == "SelectedRegion")
            {
                SetRegionTitle();

                // Scroll to top of list when region has been changed
                RoutedEventHandler handler = null;
                // The handler variable is declared first so the lambda can unsubscribe itself. It
                // runs on the list's next Loaded event, when the list shows the new region's
                // publications.
                handler = (sender1, e1) =>
                {
                    try
                    {
                        // First() throws when no ScrollViewer exists yet; the catch ignores that
                        // case.
                        var sv = RegionalNewspaperListBox.Descendents().OfType<ScrollViewer>().First();
                        sv.ScrollToVerticalOffset(0);
                    }
                    catch
                    {
                    }
                    // Self-removal keeps later Loaded events, such as returning from another page,
                    // from resetting the scroll to the top again.
                    RegionalNewspaperListBox.Loaded -= handler;
                };
                RegionalNewspaperListBox.Loaded += handler;
            }
        }

        private void SetRegionTitle()
        {
            var region = App.ViewModel.SelectedRegion;
            SelectedRegionTextBlock.Text = region.Title;
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void NewspaperListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises SelectionChanged again with no added items,
            // which this check ignores. Clearing it also lets the same publication be tapped
            // again.
            if (e.AddedItems.Count == 1)
            {
                var p = (Publication)e.AddedItems[0];
                var browserTask = new WebBrowserTask();
                browserTask.Uri = p.Url;

                try
                {
                    browserTask.Show();

                    // Increase frequency after a web page has been viewed
                    App.ViewModel.RegisterHit(p);
                }
                catch (InvalidOperationException)
                {
                    // Show no page
                }

                ((ListBox)sender).SelectedItem = null;
            }
        }

        private void Settings_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        private void Rate_Click(object sender, EventArgs e)
        {
            var marketplaceReviewTask = new MarketplaceReviewTask();
            try
            {
                marketplaceReviewTask.Show();
            }
            catch (InvalidOperationException)
            {
                // Show no page
            }
        }

        private void About_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Coming back from this page runs OnNavigatedTo, which compares the saved region id with
        /// the current one.
        /// </summary>
        private void ChangeRegion_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ChangeRegion.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The menu item's DataContext is the publication. If the favorites list has no container
        /// for it, nothing is removed. Otherwise the publication is removed from the frequency
        /// history by Id and then from the favorites collection.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;
            var newspaperListBoxItem = FavoritesNewspaperListBox.ItemContainerGenerator.ContainerFromItem(mi.DataContext)
                        as ListBoxItem;
            if (newspaperListBoxItem == null)
            {
                return;
            }
            var publication = (Publication)newspaperListBoxItem.Content;
            App.ViewModel.Settings.FrequencyHistory.Remove(publication.Id);
            App.ViewModel.FavoriteNewspapers.Remove(publication);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            this.State[ActivePivotIndexKey] = MainPivot.SelectedIndex;
            SaveListboxPosition(FavoritesNewspaperListBox, FavoritesScrollPositionKey);
            SaveListboxPosition(NationalNewspaperListBox, NationalScrollPositionKey);
            // The region id is saved so OnNavigatedTo can tell whether the regional list still
            // shows the same region.
            this.State[ActiveRegionIdKey] = App.ViewModel.SelectedRegion.Id;
            SaveListboxPosition(RegionalNewspaperListBox, RegionalScrollPositionKey);
        }

        /// <summary>
        /// Stores 0 when the list has no ScrollViewer, so the key always holds a double for
        /// LoadListBoxPosition to unbox.
        /// </summary>
        private void SaveListboxPosition(ListBox listBox, string key)
        {
            var scrollViewer = listBox.Descendents().OfType<ScrollViewer>().FirstOrDefault();
            this.State[key] = scrollViewer != null ? scrollViewer.VerticalOffset : 0;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (this.State.ContainsKey(ActivePivotIndexKey))
            {
                // Unboxed as int because SelectedIndex was stored as an int.
                var activePivotIndex = (int)this.State[ActivePivotIndexKey];
                MainPivot.SelectedIndex = activePivotIndex;
            }

            LoadListBoxPosition(FavoritesNewspaperListBox, FavoritesScrollPositionKey);
            LoadListBoxPosition(NationalNewspaperListBox, NationalScrollPositionKey);

            if (this.State.ContainsKey(ActiveRegionIdKey))
            {
                // Example: the list was left showing region 3, then region 5 was picked. The ids
                // differ, so the saved offset is dropped, and the SelectedRegion handler scrolls
                // the list to the top instead.
                var activeRegionId = (int)this.State[ActiveRegionIdKey];
                // If the same region ID has been selected, load scroll position, otherwise don't bother trying to restore it
                if (activeRegionId == App.ViewModel.SelectedRegion.Id)
                {
                    LoadListBoxPosition(RegionalNewspaperListBox, RegionalScrollPositionKey);
                }
            }
        }

        /// <summary>
        /// Does nothing when no offset was saved under the key, for example on first navigation.
        /// </summary>
        private void LoadListBoxPosition(ListBox listBox, string key)
        {
            if (this.State.ContainsKey(key))
            {
                var scrollPosition = (double)this.State[key];

                // The one-shot handler applies the offset after the list has loaded, because its
                // ScrollViewer does not exist before that.
                RoutedEventHandler handler = null;
                handler = (sender, e1) =>
                {
                    try
                    {
                        var scrollViewer = listBox.Descendents().OfType<ScrollViewer>().FirstOrDefault();
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToVerticalOffset(scrollPosition);
                        }
                    }
                    catch
                    {
                    }
                    // Unsubscribes after the first run so later Loaded events keep the user's own
                    // scrolling.
                    listBox.Loaded -= handler;
                };
                listBox.Loaded += handler;
            }
        }
    }
}
