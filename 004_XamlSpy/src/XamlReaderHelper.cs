/*
 * Streams, lazily, the value of one named attribute from each element with a given name in an XML
 * stream; the reader lives until enumeration ends or the enumerator is disposed.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal static class XamlReaderHelper
{
	public static IEnumerable<string> ReadAttributeValues(Stream stream)
	{
		using (var reader = XmlReader.Create(stream))
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.GetString(342504183) && reader.MoveToAttribute(StringTable.GetString(342503942)))
				{
					yield return reader.Value;
				}
			}
		}
	}
}
