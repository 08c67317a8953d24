/*
 * Checks how SettingService resolves a language code to an entry of LanguageList. An exact region
 * match is used first, then a match on the language prefix, then English. The Language and
 * CurrentItem setters keep each other in step, and LanguageChangedHandler is raised once with the
 * resolved code.
 */
using System.Collections.Generic;
using System.Linq;
using PictureViewer.Controls;
using Xunit;

namespace PictureViewer.Tests
{
    public class SettingServiceTests
    {
        [Fact]
        public void AListedRegionSelectsItsLanguageAndTellsTheListeners()
        {
            var setting = new SettingService();
            var raised = new List<string>();
            // The handler takes the code as a string, so List.Add records every raise in order.
            setting.LanguageChangedHandler += raised.Add;

            setting.Language = "ja-JP";

            Assert.Equal("ja-JP", setting.Language);
            Assert.Equal("Japanese", ((LanguageModel)setting.CurrentItem).FieldName);
            Assert.Equal(new[] { "ja-JP" }, raised);
        }

        [Fact]
        public void ARegionalVariantSelectsTheLanguageOfItsPrefix()
        {
            var setting = new SettingService();

            // fr-CA is not in the list, so its "fr" prefix selects fr-FR.
            setting.Language = "fr-CA";

            Assert.Equal("fr-FR", ((LanguageModel)setting.CurrentItem).RegionCode);
        }

        [Fact]
        public void ChoosingALanguageFromTheListSwitchesToIt()
        {
            // The test starts from zh-CN so that choosing German is a real change. The listener is
            // attached after the initializer, so only the switch to German is recorded.
            var setting = new SettingService { Language = "zh-CN" };
            var german = setting.LanguageList.Single(v => v.RegionCode == "de-DE");
            var raised = new List<string>();
            setting.LanguageChangedHandler += raised.Add;

            setting.CurrentItem = german;

            Assert.Equal("de-DE", setting.Language);
            Assert.Same(german, setting.CurrentItem);
            Assert.Equal(new[] { "de-DE" }, raised);
        }

        [Fact]
        public void AnUnknownRegionFallsBackToEnglish()
        {
            var setting = new SettingService();
            var raised = new List<string>();
            setting.LanguageChangedHandler += raised.Add;

            setting.Language = "xx-YY";

            // The unknown code is replaced by en-US in Language itself, and listeners receive
            // en-US rather than xx-YY.
            Assert.Equal("en-US", setting.Language);
            Assert.Equal("en-US", ((LanguageModel)setting.CurrentItem).RegionCode);
            Assert.Equal(new[] { "en-US" }, raised);
        }

        [Fact]
        public void LanguageListIsSortedByFieldName()
        {
            var names = new SettingService().LanguageList.Select(v => v.FieldName).ToList();

            Assert.Equal(11, names.Count);
            // Comparing with its own sorted copy checks the order without listing the eleven
            // names.
            Assert.Equal(names.OrderBy(v => v).ToList(), names);
        }
    }
}
