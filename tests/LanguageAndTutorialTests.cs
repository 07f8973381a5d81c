/*
 * Checks that each of the three language tables gives a non-empty text for every string ID that
 * StringManager.SetLang asks for, and that the tutorial's show/hide binding switches its four
 * controls from first-page to last-page state, raising one change for each.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using FoneSign.Class;
using FoneSign.Tutorial;
using Xunit;

namespace FoneSign.Tests
{
    public class LanguageAndTutorialTests
    {
        // The IDs are read from StringManager.SetLang itself, so a new ID needs its texts too.
        static List<string> SetLangIDs([CallerFilePath] string testFile = "")
        {
            // The path is built from this test file's own location, so the test needs the source
            // tree beside it.
            string source = File.ReadAllText(Path.Combine(Path.GetDirectoryName(testFile), "..", "src", "Class", "StringManager.cs"));
            // Only literal calls such as GetStringByID("ABC") are captured; Distinct makes an ID
            // asked for twice count once.
            return Regex.Matches(source, "GetStringByID\\(\"(\\w+)\"\\)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
        }

        [Theory]
        [InlineData("CHT")]
        [InlineData("CHS")]
        [InlineData("ENGLISH")]
        public void EveryTableHasATextForEveryIDThatSetLangAsksFor(string lang)
        {
            List<string> ids = SetLangIDs();
            // Pins the count, so adding or removing an ID in SetLang fails here until this number
            // changes too.
            Assert.Equal(44, ids.Count);

            StringTable table = new StringTable(lang);
            // A missing language file makes every Read give "", so every ID fails.
            Assert.All(ids, id => Assert.NotEqual("", table.GetStringByID(id)));
        }

        [Fact]
        public void TutorialShowsCheckBoxAndNextOnTheFirstPageAndPreviousAndDoneOnTheLast()
        {
            ControlShowHideBinding binding = new ControlShowHideBinding();
            List<string> changed = new List<string>();
            binding.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.True(binding.IsShowCheckBox);
            Assert.False(binding.IsShowPrevButton);
            Assert.True(binding.IsShowNextButton);
            Assert.False(binding.IsShowDoneButton);

            binding.CurrentShowPage = 3;
            Assert.False(binding.IsShowCheckBox);
            Assert.True(binding.IsShowPrevButton);
            Assert.False(binding.IsShowNextButton);
            Assert.True(binding.IsShowDoneButton);
            // Sorted because the order of the notifications is not checked, only that each
            // property is raised exactly once.
            Assert.Equal(new[] { "IsShowCheckBox", "IsShowDoneButton", "IsShowNextButton", "IsShowPrevButton" }, changed.OrderBy(n => n));
        }
    }
}
