/*
 * Rebuilds a browser-hosted package: the contents of the external parts that were fetched are
 * merged into it, each of their assemblies is declared as an AssemblyPart of its manifest, and the
 * list of external parts is dropped once all of them are inside, so the package loads without
 * further downloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    public class PackageBuilder
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private readonly Package package;
        private readonly List<byte[]> externalParts = new List<byte[]>();

        public PackageBuilder(Package package)
        {
            this.package = package ?? throw new ArgumentNullException(nameof(package));
        }

        // The part must be a zip archive; anything else throws InvalidDataException here.
        public void AddExternalPart(byte[] data)
        {
            using (new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read)) {
                externalParts.Add(data);
            }
        }

        public byte[] Save(PackageBuilderSettings settings)
        {
            using (var memory = new MemoryStream()) {
                Write(settings, memory);
                return memory.ToArray();
            }
        }

        public void Save(PackageBuilderSettings settings, string path)
        {
            using (var file = File.Create(path)) {
                Write(settings, file);
            }
        }

        private void Write(PackageBuilderSettings settings, Stream output)
        {
            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }
            var entries = package.ReadEntries().ToList();
            var manifestEntry = entries.FirstOrDefault(e => string.Equals(e.Key, AppManifest.EntryName, StringComparison.OrdinalIgnoreCase));
            // Nothing to merge and no rewrite asked for: the package goes back as it came.
            if (externalParts.Count == 0 && !settings.RewriteEntryPoint) {
                using (var file = File.OpenRead(package.FullPath)) {
                    file.CopyTo(output);
                }
                return;
            }

            var names = new HashSet<string>(entries.Select(e => e.Key), StringComparer.OrdinalIgnoreCase);
            var merged = new List<string>();
            foreach (var part in externalParts) {
                using (var archive = new ZipArchive(new MemoryStream(part), ZipArchiveMode.Read)) {
                    foreach (var entry in archive.Entries.Where(e => !e.FullName.EndsWith("/", StringComparison.Ordinal))) {
                        // An entry the package already has keeps the package's copy.
                        if (names.Add(entry.FullName)) {
                            entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, ReadAll(entry)));
                            merged.Add(entry.FullName);
                        }
                    }
                }
            }

            using (var archive = new ZipArchive(output, ZipArchiveMode.Create, true)) {
                foreach (var entry in entries) {
                    var data = entry.Key == manifestEntry.Key && manifestEntry.Value != null ? RewriteManifest(entry.Value, merged) : entry.Value;
                    var target = archive.CreateEntry(entry.Key, CompressionLevel.Optimal);
                    using (var stream = target.Open()) {
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
        }

        // Declares the merged assemblies and drops the external parts when every one was merged.
        private byte[] RewriteManifest(byte[] manifest, List<string> merged)
        {
            var document = XDocument.Load(new MemoryStream(manifest));
            var root = document.Root;
            var ns = root.Name.Namespace;
            var parts = root.Element(ns + "Deployment.Parts");
            if (parts == null) {
                parts = new XElement(ns + "Deployment.Parts");
                root.AddFirst(parts);
            }
            var declared = new HashSet<string>(AppManifest.Parse(document).Parts, StringComparer.OrdinalIgnoreCase);
            foreach (var assembly in merged.Where(m => m.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !declared.Contains(m))) {
                parts.Add(new XElement(ns + "AssemblyPart",
                    new XAttribute(XName.Get("Name", XamlNamespace), Path.GetFileNameWithoutExtension(assembly)),
                    new XAttribute("Source", assembly)));
            }
            var external = root.Element(ns + "Deployment.ExternalParts");
            if (external != null && externalParts.Count >= external.Elements().Count()) {
                external.Remove();
            }
            using (var memory = new MemoryStream()) {
                document.Save(memory);
                return memory.ToArray();
            }
        }

        private static byte[] ReadAll(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var memory = new MemoryStream()) {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
