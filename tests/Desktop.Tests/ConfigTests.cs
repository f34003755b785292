/*
 * Checks that settings written through one loaded configuration come back from a fresh load of the
 * same path. A holder sees another holder's later save only after it calls Reload. TrySave reports
 * a write failure through its out parameter and returns false instead of throwing.
 */
using System;
using System.IO;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using Xunit;

namespace Desktop.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SavesAndLoadsTheSettings()
        {
            // A random folder under the temp path keeps the file apart from other runs. The folder
            // is not created here, so the load below only returns the saved values if Save writes
            // the file into a folder it first has to create.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), Config.FileName);
            var config = Config.Load(path);

            var saved = 0;
            config.Saved += (o, e) => saved++;
            config.Mui.Theme = "light";
            config.Mui.AccentColorText = "#FF339933";
            config.Highlight.BorderThickness = SelectionBorderThickness.Thick;
            config.Browser.HomePageUrl = "http://127.0.0.1/";
            config.Save();
            // A single Save call raises Saved exactly once.
            Assert.Equal(1, saved);

            var loaded = Config.Load(path);
            Assert.Equal("light", loaded.Mui.Theme);
            Assert.Equal("#FF339933", loaded.Mui.AccentColorText);
            Assert.Equal(SelectionBorderThickness.Thick, loaded.Highlight.BorderThickness);
            Assert.Equal("http://127.0.0.1/", loaded.Browser.HomePageUrl);

            // Another holder's save reaches this one through Reload.
            loaded.Service.Port = 4600;
            loaded.Save();
            config.Reload();
            Assert.Equal(4600, config.Service.Port);
        }

        [Fact]
        public void TrySaveHandsBackTheFailure()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The settings path is a folder, so it can't be written.
            var config = Config.Load(folder);
            Exception error;
            // TrySave returns false and hands the exception out rather than throwing it.
            Assert.False(config.TrySave(out error));
            Assert.IsAssignableFrom<UnauthorizedAccessException>(error);
        }
    }
}
