/*
 * Reads AppxManifest.xml from the installed package folder and wraps the parsed XML document in an
 * AppxManifest.
 */
namespace FirstFloor.XamlSpy
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Windows.ApplicationModel;
    using Windows.Foundation.Metadata;
    using Windows.Storage;
    using System.Xml.Linq;

    public partial class AppxManifest
    {
        public static async Task<AppxManifest> Load()
        {
            using (var stream = await Package.Current.InstalledLocation.OpenStreamForReadAsync("AppxManifest.xml"))
            {
                XDocument doc = null;
                // A parse failure is swallowed and the constructor gets null, but a failure to
                // open the file still throws to the caller.
                try
                {
                    doc = XDocument.Load(stream);
                }
                catch (Exception)
                {
                }
                return new AppxManifest(doc);
            }
        }
    }
}
