namespace FirstFloor.XamlSpy.ApplicationServices
{
    /// <summary>The XAML source of an element: its file and line.</summary>
    public class SourceInfo
    {
        public string FilePath { get; set; }

        public int LineNumber { get; set; }

        /// <summary>
        /// Reads the source location that the in-app clients send with an element
        /// (XamlMetadata.SourceInfo, "file(line)"); null when there is none.
        /// </summary>
        public static SourceInfo Parse(string text)
        {
            SourceLocation location;
            if (!SourceLocation.TryParse(text, out location)) {
                return null;
            }
            return new SourceInfo { FilePath = location.GetFileName(), LineNumber = location.GetLineNumber() };
        }
    }

    /// <summary>Goes to and updates XAML source in the solution the host has open, by the solution's path.</summary>
    public interface ISourceCodeService
    {
        bool SupportsAutoNavigate(string solutionPath);

        bool SupportsAutoUpdate(string solutionPath);

        void GoToSource(SourceInfo source);

        void UpdateSource(SourceInfo source, string propertyPath, string propertyValue);
    }
}
