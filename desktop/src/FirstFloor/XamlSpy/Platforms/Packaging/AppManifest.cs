/*
 * The application manifest of a browser-hosted package (AppManifest.xaml at the root of a .xap):
 * the Deployment element with its entry point, its assembly parts and the external parts that the
 * runtime downloads beside the package.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    public class AppManifest
    {
        public const string EntryName = "AppManifest.xaml";

        public string EntryPointAssembly { get; private set; }

        public string EntryPointType { get; private set; }

        // The Source of each AssemblyPart: entry paths in the package.
        public IEnumerable<string> Parts { get; private set; }

        // The Source of each ExtensionPart: zip files, relative to the package's address.
        public IEnumerable<string> ExternalParts { get; private set; }

        // Without a manifest, throws when throwOnError is set and returns null otherwise.
        public static AppManifest ReadFrom(Package package, bool throwOnError)
        {
            var bytes = package.ReadEntry(EntryName);
            if (bytes == null) {
                if (throwOnError) {
                    throw new InvalidDataException("The package has no " + EntryName + ".");
                }
                return null;
            }
            return Parse(XDocument.Load(new MemoryStream(bytes)));
        }

        internal static AppManifest Parse(XDocument document)
        {
            var root = document.Root;
            return new AppManifest {
                EntryPointAssembly = (string)root.Attribute("EntryPointAssembly"),
                EntryPointType = (string)root.Attribute("EntryPointType"),
                Parts = Sources(root, "Parts"),
                ExternalParts = Sources(root, "ExternalParts")
            };
        }

        // The Source attributes of the parts under Deployment.<list>, whatever their namespace.
        private static IEnumerable<string> Sources(XElement root, string list)
        {
            return root.Elements().Where(e => e.Name.LocalName == "Deployment." + list)
                .SelectMany(e => e.Elements())
                .Select(e => (string)e.Attribute("Source"))
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
        }
    }
}
