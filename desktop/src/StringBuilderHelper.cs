using System.Text;

public static class StringBuilderHelper
{
    /// <summary>Appends the text of value from start to its end.</summary>
    public static StringBuilder AppendSubstring(StringBuilder builder, string value, int start)
    {
        return builder.Append(value, start, value.Length - start);
    }
}
