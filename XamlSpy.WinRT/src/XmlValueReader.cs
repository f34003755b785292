/*
 * Yields the Value attribute text of each ReadLocalValue element in an XML string, in document
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

static class XmlValueReader
{
    /// <summary>
    /// The iterator is lazy: the reader opens on first enumeration, and malformed XML throws only
    /// when reached, after earlier values were yielded.
    /// </summary>
    public static IEnumerable<string> ReadValues(string xml)
    {
        using (var xmlreader = XmlReader.Create(new StringReader(xml)))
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
