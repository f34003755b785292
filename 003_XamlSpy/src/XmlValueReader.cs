using System.Collections.Generic;
using System.Xml;

static class XmlValueReader
{
    public static IEnumerable<string> ReadValues(string xml)
    {
        // XmlReader.Create treats this string as a URI to load, not as XML text.
        using (var xmlreader = XmlReader.Create(xml))
        {
            while(xmlreader.Read())
            {
                // MoveToAttribute is false when Value is absent, so such elements are skipped.
                if (xmlreader.NodeType == XmlNodeType.Element &&
                    xmlreader.Name == "ReadLocalValue" &&
                    xmlreader.MoveToAttribute("Value"))
                    yield return xmlreader.Value;
            }
        }

        yield break;
    }
}
