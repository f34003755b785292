/*
 * Builds small zip packages in memory, writes them to temp files, and checks how AppManifest reads
 * a deployment manifest and how PackageBuilder folds external part zips into one package. Zip
 * produces the archive bytes, WriteTemp puts them on disk for Package.Create, and Entries reads a
 * saved package back as name-to-text pairs for the assertions. The cases cover merging each
 * external part, keeping the external part list when one part is not supplied, and leaving a
 * package unchanged unless a rewrite is configured. A last case covers data that is not a zip.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Platforms.Packaging;
using Xunit;

namespace Desktop.Tests
{
    public class PackagingTests
    {
        /// <summary>
        /// Names one assembly part and two external parts, Lib.zip and Other.zip, which the tests
        /// either supply or withhold.
        /// </summary>
        private const string Manifest = @"<Deployment xmlns=""http://schemas.microsoft.com/client/2007/deployment"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" EntryPointAssembly=""App"" EntryPointType=""App.App"">
  <Deployment.Parts><AssemblyPart x:Name=""App"" Source=""App.dll"" /></Deployment.Parts>
  <Deployment.ExternalParts><ExtensionPart Source=""Lib.zip"" /><ExtensionPart Source=""Other.zip"" /></Deployment.ExternalParts>
</Deployment>";

        /// <summary>
        /// Writes the entries in order, each as UTF-8 text. The archive is opened with leaveOpen,
        /// so disposing it completes the zip while the memory stream stays readable for ToArray.
        /// </summary>
        internal static byte[] Zip(params (string Name, string Text)[] entries)
        {
            using (var memory = new MemoryStream()) {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true)) {
                    foreach (var entry in entries) {
                        using (var writer = new StreamWriter(archive.CreateEntry(entry.Name).Open())) {
                            writer.Write(entry.Text);
                        }
                    }
                }
                return memory.ToArray();
            }
        }

        private static string WriteTemp(byte[] data)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            return path;
        }

        private static Package AppPackage()
        {
            return Package.Create(WriteTemp(Zip(("AppManifest.xaml", Manifest), ("App.dll", "app"))));
        }

        /// <summary>
        /// Loads a configuration from a random path that does not exist yet. configRewrite sets
        /// Browser.RewriteEntrypoint, while rewrite goes straight to PackageBuilderSettings.Create.
        /// </summary>
        private static PackageBuilderSettings Settings(bool rewrite, bool configRewrite = false)
        {
            var config = Config.Load(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            config.Browser.RewriteEntrypoint = configRewrite;
            return PackageBuilderSettings.Create(config, Platform.Desktop, rewrite);
        }

        private static Dictionary<string, string> Entries(byte[] package)
        {
            using (var archive = new ZipArchive(new MemoryStream(package))) {
                // Entries are keyed by full name, so a package holding the same name twice would
                // make ToDictionary throw.
                return archive.Entries.ToDictionary(e => e.FullName, e => new StreamReader(e.Open()).ReadToEnd());
            }
        }

        [Fact]
        public void ReadsTheManifestAndMergesEveryExternalPart()
        {
            var package = AppPackage();
            var manifest = AppManifest.ReadFrom(package, false);
            Assert.Equal("App", manifest.EntryPointAssembly);
            Assert.Equal(new[] { "Lib.zip", "Other.zip" }, manifest.ExternalParts);

            var builder = new PackageBuilder(package);
            builder.AddExternalPart(Zip(("Lib.dll", "lib")));
            // Other.zip also carries an App.dll. The assertion below shows that the main package's
            // copy is the one kept.
            builder.AddExternalPart(Zip(("Other.dll", "other"), ("App.dll", "not the app")));
            var entries = Entries(builder.Save(Settings(false)));

            Assert.Equal("lib", entries["Lib.dll"]);
            Assert.Equal("app", entries["App.dll"]);
            var rebuilt = AppManifest.Parse(XDocument.Parse(entries["AppManifest.xaml"]));
            // Merged parts follow the package's own part, in the order the external zips were
            // added, and the external part list is emptied.
            Assert.Equal(new[] { "App.dll", "Lib.dll", "Other.dll" }, rebuilt.Parts);
            Assert.Empty(rebuilt.ExternalParts);
            Assert.Equal("App.App", rebuilt.EntryPointType);
        }

        [Fact]
        public void KeepsTheExternalPartsWhenOneIsMissing()
        {
            var builder = new PackageBuilder(AppPackage());
            builder.AddExternalPart(Zip(("Lib.dll", "lib")));
            var path = Path.GetTempFileName();
            // Only Lib.zip is supplied, so Other.zip stays missing.
            builder.Save(Settings(false), path);

            var rebuilt = AppManifest.ReadFrom(Package.Create(path), true);
            Assert.Equal(new[] { "App.dll", "Lib.dll" }, rebuilt.Parts);
            // With one part absent, the manifest keeps both external part entries while the
            // supplied Lib.dll still joins Parts.
            Assert.Equal(new[] { "Lib.zip", "Other.zip" }, rebuilt.ExternalParts);
        }

        [Fact]
        public void RebuildsAPackageWithoutPartsOnlyWhenAsked()
        {
            var path = WriteTemp(Zip(("AppManifest.xaml", Manifest), ("App.dll", "app")));
            var package = Package.Create(path);
            // With no external parts added and no rewrite requested, Save returns the file's bytes
            // unchanged.
            Assert.Equal(File.ReadAllBytes(path), new PackageBuilder(package).Save(Settings(false)));

            // RewriteEntrypoint in the configuration forces a rebuild even with rewrite false. The
            // bytes differ, but the entries and their order stay the same.
            var rewritten = new PackageBuilder(package).Save(Settings(false, configRewrite: true));
            Assert.NotEqual(File.ReadAllBytes(path), rewritten);
            Assert.Equal(new[] { "AppManifest.xaml", "App.dll" }, Entries(rewritten).Keys);
        }

        [Fact]
        public void RejectsWhatIsNoZip()
        {
            // AddExternalPart throws InvalidDataException for bytes that are not a zip archive.
            Assert.Throws<InvalidDataException>(() => new PackageBuilder(AppPackage()).AddExternalPart(Encoding.UTF8.GetBytes("<html/>")));
            // IsZipFile is false both for a path with no file and for a file holding plain text.
            Assert.False(Package.IsZipFile(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
            Assert.False(Package.IsZipFile(WriteTemp(Encoding.UTF8.GetBytes("Source=\"a.package\""))));
            Assert.True(Package.IsZipFile(WriteTemp(Zip(("a.txt", "a")))));
            // A valid zip without AppManifest.xaml gives a null manifest rather than an exception.
            Assert.Null(AppManifest.ReadFrom(Package.Create(WriteTemp(Zip(("a.txt", "a")))), false));
        }
    }
}
