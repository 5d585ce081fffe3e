/*
 * Tests MainViewModel against the embedded Chinese newspaper data, with the culture fixed and the
 * shared application settings emptied before each test. Each model test builds a model through
 * Load, opens papers with RegisterHit and checks which titles land in the national, regional and
 * favorite lists. One test saves the history and loads a second model to show that the region and
 * favorites come back. The last test checks FrequencyHistory alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using SyvaVo.Newspapers.Common.Model;
using Xunit;

namespace SyvaVo.Newspapers.Tests
{
    // One class: the tests share the application settings.
    public class MainViewModelTests
    {
        private readonly XDocument newspapers;

        public MainViewModelTests()
        {
            // Fixes both cultures, so the expected title orders do not change with the machine's
            // settings.
            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
            // xUnit builds a new instance for every test, so this runs before each one and drops
            // hits left by the test before.
            IsolatedStorageSettings.ApplicationSettings.Clear();

            // Read as App.LoadDataIfNeeded reads it
            var assembly = Assembly.GetExecutingAssembly();
            // If the resource name does not match, the stream is null and XDocument.Load throws
            // here.
            using (var source = assembly.GetManifestResourceStream("SyvaVo.Newspapers.Cn.Data.Newspapers.xml"))
            {
                this.newspapers = XDocument.Load(source);
            }
        }

        /// <summary>
        /// Each call reads the settings again, as a new app start would, which the restart test
        /// relies on.
        /// </summary>
        private MainViewModel Load()
        {
            var model = new MainViewModel();
            model.LoadData(this.newspapers);
            return model;
        }

        private static Publication Paper(MainViewModel model, string title)
        {
            // Single throws when a title is missing or repeated, so a change in the data fails the
            // test here.
            return model.AllNewspapers.Single(p => p.Title == title);
        }

        private static string[] Titles(IEnumerable<Publication> publications)
        {
            return publications.Select(p => p.Title).ToArray();
        }

        [Fact]
        public void LoadsNewspapersFromTheData()
        {
            var model = this.Load();

            Assert.Equal(new[] { "光明日报", "环球时报", "经济日报", "人民日报", "中国日报" }, Titles(model.NationalNewspapers));
            Assert.Equal(new[] { 11, 31, 44 }, model.Regions.Select(r => r.Id));
            Assert.Equal("北京", model.SelectedRegion.Title);
            Assert.Equal(new[] { "北京日报", "新京报", "北京青年报" }, Titles(model.RegionalNewspapers));
            Assert.Empty(model.FavoriteNewspapers);
            Assert.True(model.IsDataLoaded);
        }

        [Fact]
        public void OpenedPapersBecomeFavoritesByHitsThenTitle()
        {
            var model = this.Load();

            model.RegisterHit(Paper(model, "人民日报"));
            model.RegisterHit(Paper(model, "新京报"));
            model.RegisterHit(Paper(model, "光明日报"));
            model.RegisterHit(Paper(model, "新京报"));

            // 新京报 has two hits and comes first; 光明日报 and 人民日报 have one each and keep the order of
            // their titles.
            Assert.Equal(new[] { "新京报", "光明日报", "人民日报" }, Titles(model.FavoriteNewspapers));
        }

        [Fact]
        public void RemovedFavoriteStaysOutAfterTheNextHit()
        {
            var model = this.Load();
            var removed = Paper(model, "文汇报");
            model.RegisterHit(removed);
            model.RegisterHit(removed);
            model.RegisterHit(Paper(model, "南方日报"));

            // As MainPage.MenuItem_Click does
            model.Settings.FrequencyHistory.Remove(removed.Id);
            model.FavoriteNewspapers.Remove(removed);
            model.RegisterHit(Paper(model, "南方日报"));

            Assert.Equal(new[] { "南方日报" }, Titles(model.FavoriteNewspapers));
        }

        [Fact]
        public void ChangedRegionAndHistoryComeBackAtTheNextStart()
        {
            var model = this.Load();
            string changed = null;
            // Only the last name raised is kept, so the check below also requires that the three
            // hits raise nothing on the model.
            model.PropertyChanged += (sender, e) => changed = e.PropertyName;

            model.SelectedRegion = model.Regions.Single(r => r.Id == 31);
            model.RegisterHit(Paper(model, "新民晚报"));
            model.RegisterHit(Paper(model, "经济日报"));
            model.RegisterHit(Paper(model, "经济日报"));

            Assert.Equal("SelectedRegion", changed);
            Assert.Equal(new[] { "解放日报", "文汇报", "新民晚报" }, Titles(model.RegionalNewspapers));

            // As App does when closing or deactivated
            model.Settings.SetHistory(model.Settings.FrequencyHistory.GetHistory());
            var restarted = this.Load();

            Assert.Equal(31, restarted.SelectedRegion.Id);
            Assert.Equal(new[] { "解放日报", "文汇报", "新民晚报" }, Titles(restarted.RegionalNewspapers));
            // 经济日报 has two hits to one for 新民晚报.
            Assert.Equal(new[] { "经济日报", "新民晚报" }, Titles(restarted.FavoriteNewspapers));
        }

        [Fact]
        public void FrequencyHistoryKeepsOnlyTheLastHits()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
            var history = new FrequencyHistory(3);

            // With room for three, the oldest of the four hits is dropped: first, second, first,
            // third keeps second, first, third.
            history.Load(new[] { first, second, first, third });
            Assert.Equal(new[] { second, first, third }, history.GetHistory());

            history.Remove(first);
            Assert.Equal(new[] { second, third }, history.GetHistory());
            Assert.Throws<ArgumentException>(() => new FrequencyHistory(0));
        }
    }
}
