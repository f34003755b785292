/*
 * The Windows Phone application manifest (WMAppManifest.xml at the root of a .xap). The App
 * element is found by local name, since its namespace differs by phone version.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    public class WMAppManifest
    {
        public Guid ProductId { get; private set; }

        public string Genre { get; private set; }

        // The icon's entry path in the package, or null when the manifest names none.
        public string IconPath { get; private set; }

        // Without a manifest or its App element, throws when throwOnError is set and returns null otherwise.
        public static WMAppManifest ReadFrom(Package package, bool throwOnError)
        {
            var bytes = package.ReadEntry("WMAppManifest.xml");
            var app = bytes == null ? null : XDocument.Load(new MemoryStream(bytes)).Root.Elements().FirstOrDefault(e => e.Name.LocalName == "App");
            if (app == null) {
                if (throwOnError) {
                    throw new InvalidDataException("The package has no WMAppManifest.xml with an App element.");
                }
                return null;
            }
            var icon = app.Elements().FirstOrDefault(e => e.Name.LocalName == "IconPath");
            return new WMAppManifest {
                ProductId = Guid.Parse((string)app.Attribute("ProductID")),
                Genre = (string)app.Attribute("Genre"),
                IconPath = string.IsNullOrWhiteSpace(icon?.Value) ? null : icon.Value.Trim()
            };
        }
    }
}
