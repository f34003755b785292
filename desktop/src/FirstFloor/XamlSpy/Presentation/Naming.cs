namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>Names derived from identifiers.</summary>
    public static class Naming
    {
        private const string Suffix = "Property";

        /// <summary>The name of the property that an identifier such as "PropertyFilterProperty" stands for: "PropertyFilter".</summary>
        public static string TypeName(string identifier)
        {
            return identifier.EndsWith(Suffix, System.StringComparison.Ordinal) ? identifier.Substring(0, identifier.Length - Suffix.Length) : identifier;
        }
    }
}
