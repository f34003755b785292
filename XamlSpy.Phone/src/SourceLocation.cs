/*
 * A source position written as "file(line)", as XamlMetadata.SourceInfo holds it.
 */
using System.Globalization;

internal struct SourceLocation {
    private string fileName;
    private int lineNumber;

    public string GetFileName() {
        return fileName;
    }

    public int GetLineNumber() {
        return lineNumber;
    }

    public static bool TryParse(string text, out SourceLocation location) {
        location = default(SourceLocation);
        // A location must end with ")". Null, empty or other text fails, leaving the default
        // location.
        if (string.IsNullOrEmpty(text) || !text.EndsWith(")")) {
            return false;
        }
        int open = text.LastIndexOf('(');
        int line;
        // open < 1 rejects a missing "(" and an empty file name. For "Page.xaml(12)", open is 9,
        // so the 2 characters from index 10, "12", are parsed. The last "(" is used, so a file
        // name may contain parentheses.
        if (open < 1 || !int.TryParse(text.Substring(open + 1, text.Length - open - 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out line)) {
            return false;
        }
        location.fileName = text.Substring(0, open);
        location.lineNumber = line;
        return true;
    }
}
