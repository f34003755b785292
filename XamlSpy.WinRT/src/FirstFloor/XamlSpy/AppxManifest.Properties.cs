/*
 * Reads values out of an XML document through a two-level lookup: first a child element of the
 * root, then an element under that child, both in the root's default namespace. A missing
 * document, parent or child gives null rather than an exception. MinOSVersion reads one element's
 * text first. When that element is absent it falls back to an attribute on a different element.
 */
using System.Xml.Linq;

namespace FirstFloor.XamlSpy {

    public partial class AppxManifest {
        private XDocument document;

        private AppxManifest(XDocument document) {
            this.document = document;
        }

        private XElement GetElement(string parentName, string childName) {
            if (this.document != null) {
                // Names are qualified with the root's default namespace. Unprefixed elements in
                // that namespace are found, and elements in any other namespace are not.
                string namespaceName = this.document.Root.GetDefaultNamespace().NamespaceName;
                XElement parent = this.document.Root.Element(XName.Get(parentName, namespaceName));
                if (parent != null) {
                    // Element returns only the first child with that name, so later duplicates are
                    // never read.
                    return parent.Element(XName.Get(childName, namespaceName));
                }
            }
            return null;
        }

        private string GetElementValue(string parentName, string childName) {
            XElement element = this.GetElement(parentName, childName);
            if (element != null) {
                // Value joins all descendant text, so an empty element gives an empty string, not
                // null.
                return element.Value;
            }
            return null;
        }

        private string GetAttributeValue(string parentName, string childName, string attributeName) {
            XElement element = this.GetElement(parentName, childName);
            if (element != null) {
                // The explicit string conversion of an XAttribute gives null when the attribute is
                // missing.
                return (string)element.Attribute(attributeName);
            }
            return null;
        }

        public XDocument Document {
            get {
                return this.document;
            }
        }

        public string DisplayName {
            get {
                return this.GetElementValue(StringDecoder.Decode(-1650831993), StringDecoder.Decode(-1650831882));
            }
        }

        public string MinOSVersion {
            get {
                string version = this.GetElementValue(StringDecoder.Decode(-1650831904), StringDecoder.Decode(-1650831924));
                // Only null from the first lookup triggers the fallback. An element that exists
                // but is empty returns an empty string without trying the attribute.
                if (version == null) {
                    version = this.GetAttributeValue(StringDecoder.Decode(-1650832327), StringDecoder.Decode(-1650832342), StringDecoder.Decode(-1650832371));
                }
                return version;
            }
        }
    }
}
