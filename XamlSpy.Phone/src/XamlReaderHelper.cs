/*
 * Streams, lazily, the value of one named attribute from each element with a given name in an XML
 * stream; the reader lives until enumeration ends or the enumerator is disposed. Also reads the
 * app's product id from its manifest and the platform version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

internal static partial class XamlReaderHelper
{
	/// <summary>
	/// The product id from the app's manifest (WMAppManifest.xml in the install folder), or null.
	/// </summary>
	public static string GetProductId()
	{
		var path = Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml");
		if (!File.Exists(path))
		{
			return null;
		}
		using (var stream = File.OpenRead(path))
		{
			return ReadAttributeValues(stream).FirstOrDefault();
		}
	}

	public static string GetPlatformVersion()
	{
		return Environment.OSVersion.Version.ToString();
	}

	public static IEnumerable<string> ReadAttributeValues(Stream stream)
	{
		using (var reader = XmlReader.Create(stream))
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == StringTable.Get(342504183) && reader.MoveToAttribute(StringTable.Get(342503942)))
				{
					yield return reader.Value;
				}
			}
		}
	}
}
