/*
 * Points the VersionUpdate feed at a TestServer through the environment variable named by
 * FeedVariable, then checks which release CheckForUpdatesAsync picks from each feed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using Xunit;

namespace Desktop.Tests
{
    public class VersionUpdateTests
    {
        /// <summary>
        /// Serves the feed for one check and clears the variable in finally, so later checks see no
        /// override even when this one throws.
        /// </summary>
        private static async Task<VersionUpdate> Check(string feed)
        {
            using (var server = new TestServer(new Dictionary<string, byte[]> { { "/feed.xml", Encoding.UTF8.GetBytes(feed) } })) {
                Environment.SetEnvironmentVariable(VersionUpdate.FeedVariable, server.Root + "feed.xml");
                try {
                    return await VersionUpdate.CheckForUpdatesAsync();
                }
                finally {
                    Environment.SetEnvironmentVariable(VersionUpdate.FeedVariable, null);
                }
            }
        }

        [Fact]
        public async Task FindsTheNewestReleaseInTheFeed()
        {
            var update = await Check(File.ReadAllText("feed.xml"));
            Assert.Equal("Version 2.11.0", update.Name);
            Assert.True(update.IsIncludedInLicense);

            // 3.0.0 is newer than 2.10.1 and is the one reported, with IsIncludedInLicense false.
            update = await Check("<releases><release version=\"3.0.0\" name=\"Version 3\" /><release version=\"2.10.1\" /></releases>");
            Assert.Equal(new Version(3, 0, 0), update.Version);
            Assert.False(update.IsIncludedInLicense);

            // A feed whose only release is 2.10.0 yields null.
            Assert.Null(await Check("<releases><release version=\"2.10.0\" /></releases>"));
        }
    }
}
