/*
 * The update check: reads the release feed whose address the XAMLSPY_UPDATE_FEED environment
 * variable gives and reports the newest release above the running version. The feed is XML:
 * <releases><release version="2.11.0" name="Version 2.11.0" /></releases>. A release with the
 * running major version is included in the licence; a higher major version needs an upgrade.
 * With the variable unset there is no feed to read, and no update is reported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FirstFloor.XamlSpy
{
    public sealed class VersionUpdate
    {
        public const string FeedVariable = "XAMLSPY_UPDATE_FEED";

        private VersionUpdate(string name, Version version, bool isIncludedInLicense)
        {
            Name = name;
            Version = version;
            IsIncludedInLicense = isIncludedInLicense;
        }

        public string Name { get; }

        public Version Version { get; }

        public bool IsIncludedInLicense { get; }

        /// <summary>The version of the desktop library, which ships with every desktop tool.</summary>
        public static Version CurrentVersion
        {
            get { return typeof(VersionUpdate).Assembly.GetName().Version; }
        }

        /// <summary>The newest release above the running version, or null when there is none.</summary>
        public static async Task<VersionUpdate> CheckForUpdatesAsync()
        {
            var feed = Environment.GetEnvironmentVariable(FeedVariable);
            if (string.IsNullOrEmpty(feed)) {
                return null;
            }
            string text;
            using (var client = new WebClient()) {
                text = await client.DownloadStringTaskAsync(new Uri(feed, UriKind.Absolute)).ConfigureAwait(false);
            }
            var current = CurrentVersion;
            var newest = XDocument.Parse(text).Root.Elements("release")
                .Select(r => new { Version = Version.Parse((string)r.Attribute("version")), Name = (string)r.Attribute("name") })
                .Where(r => r.Version > current)
                .OrderByDescending(r => r.Version)
                .FirstOrDefault();
            if (newest == null) {
                return null;
            }
            var name = newest.Name ?? string.Format(CultureInfo.InvariantCulture, "Version {0}", newest.Version);
            return new VersionUpdate(name, newest.Version, newest.Version.Major == current.Major);
        }
    }
}
