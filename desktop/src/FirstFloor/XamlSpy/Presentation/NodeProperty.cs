namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>A property of a node, as shown: its name, its value as text and where the value comes from.</summary>
    public class NodeProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>Where the value comes from, such as a local value, a style or a binding.</summary>
        public string Source { get; set; }

        /// <summary>The node the property belongs to.</summary>
        public Node Node { get; internal set; }

        /// <summary>The value when the node's properties were first read.</summary>
        public string OriginalValue { get; internal set; }
    }
}
