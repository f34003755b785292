/*
 * Serves icons stored as binary entries in the assembly's resources. The first GetIcon call
 * collects the names of all stream-valued entries in one resource set and caches them. Each lookup
 * then checks the name case-insensitively and, if it is known, loads the image through a WPF
 * resource URI into a frozen bitmap. Unknown names and any load failure return null.
 */
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FirstFloor.XamlSpy.VisualStudio.ApplicationServices
{
    [Export(typeof(IIconProvider))]
    public class IconProvider : IIconProvider
    {
        private List<string> iconNames;

        public IconProvider()
        {
        }

        private static List<string> LoadIconNames()
        {
            var assembly = typeof(IconProvider).Assembly;
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            // The resource set name is the assembly name plus a fixed suffix.
            var resourceManager = new ResourceManager(assembly.GetName().Name + StringDecoder.GetString(1355813372), assembly);
            try
            {
                // GetResourceSet creates the set if needed and falls back to parent cultures. Only
                // entries whose value is a MemoryStream count as icons. The finally block releases
                // the manager's resources even if enumeration throws.
                return new List<string>(from dictionaryEntry in resourceManager.GetResourceSet(currentCulture, true, true).OfType<System.Collections.DictionaryEntry>()
                where dictionaryEntry.Value is MemoryStream
                select (string)dictionaryEntry.Key);
            }
            finally
            {
                resourceManager.ReleaseAllResources();
            }
        }

        public ImageSource GetIcon(string name)
        {
            // Names load on the first call and are kept for the instance's lifetime, so resources
            // added later are not seen.
            if (this.iconNames == null)
            {
                this.iconNames = IconProvider.LoadIconNames();
            }
            if (!this.iconNames.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                return null;
            }
            // A failure to find or decode the resource ends in the catch below and returns null.
            try
            {
                var resourceStream = Application.GetResourceStream(TextFormatter.FormatRelativeUri(StringDecoder.GetString(1355813349), new object[] { name }));
                using (resourceStream.Stream)
                {
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the using block can dispose
                    // the stream right afterwards. Freeze makes the bitmap immutable, so it can be
                    // used from other threads.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = resourceStream.Stream;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
