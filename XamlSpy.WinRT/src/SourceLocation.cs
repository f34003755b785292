using System.Globalization;

/// <summary>
/// A source position carried by XamlMetadata.SourceInfo, written as "file(line)" or
/// "file(line,column)"; the tooltip of the selection shows its file and line.
/// </summary>
sealed class SourceLocation
{
	readonly string fileName;
	readonly int lineNumber;

	SourceLocation(string fileName, int lineNumber)
	{
		this.fileName = fileName;
		this.lineNumber = lineNumber;
	}

	public string GetFileName()
	{
		return this.fileName;
	}

	public int GetLineNumber()
	{
		return this.lineNumber;
	}

	/// <summary>
	/// False for null, empty or text without a trailing "(line)" after a file name.
	/// </summary>
	public static bool TryParse(string value, out SourceLocation location)
	{
		location = null;
		if (string.IsNullOrEmpty(value))
			return false;
		value = value.Trim();
		var open = value.LastIndexOf('(');
		if (open <= 0 || !value.EndsWith(")"))
			return false;
		var position = value.Substring(open + 1, value.Length - open - 2);
		var comma = position.IndexOf(',');
		if (comma >= 0)
			position = position.Substring(0, comma);
		int line;
		var file = value.Substring(0, open).Trim();
		if (file.Length == 0 || !int.TryParse(position.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out line))
			return false;
		location = new SourceLocation(file, line);
		return true;
	}
}
