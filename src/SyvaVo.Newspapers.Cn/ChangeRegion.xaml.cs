/*
 * Page that lists the regions from the shared view model. Picking a region stores it as
 * App.ViewModel.SelectedRegion and goes back to the previous page. The list's vertical scroll
 * offset is saved in the page State when leaving and applied again once the list has loaded on
 * return.
 */
using System.Linq;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using SyvaVo.Newspapers.Cn.Model;

namespace SyvaVo.Newspapers.Cn
{
    public partial class ChangeRegion : PhoneApplicationPage
    {
        private const string ScrollPositionKey = "ScrollPosition";

        public ChangeRegion()
        {
            InitializeComponent();
            // Data is parsed before the DataContext is set, so the region bindings see the loaded
            // lists.
            App.LoadDataIfNeeded();
            DataContext = App.ViewModel;
        }

        private void RegionsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselections, and events that add more than one item, leave the selected region
            // unchanged.
            if (e.AddedItems.Count != 1)
            {
                // No change
                return;
            }

            var region = (Region)e.AddedItems[0];
            App.ViewModel.SelectedRegion = region;
            NavigationService.GoBack();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            var scrollViewer = RegionListBox.Descendents().OfType<ScrollViewer>().FirstOrDefault();
            // Stores 0 when no ScrollViewer is found, so State always holds a double for the cast
            // in OnNavigatedTo.
            this.State[ScrollPositionKey] = scrollViewer != null ? scrollViewer.VerticalOffset : 0;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (this.State.ContainsKey(ScrollPositionKey))
            {
                var scrollPosition = (double)this.State[ScrollPositionKey];

                // The offset is applied in Loaded because the list's ScrollViewer only exists in
                // the visual tree once the list has loaded.
                RegionListBox.Loaded += (sender, e1) =>
                {
                    // Any failure while finding or scrolling the viewer is ignored, so restoring
                    // the offset can't break navigation.
                    try
                    {
                        var scrollViewer = RegionListBox.Descendents().OfType<ScrollViewer>().FirstOrDefault();
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToVerticalOffset(scrollPosition);
                        }
                    }
                    catch
                    {
                    }
                };
            }
        }
    }
}
