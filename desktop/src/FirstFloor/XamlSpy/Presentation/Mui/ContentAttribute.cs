using System;
using System.ComponentModel.Composition;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>Exports a page as the content that the content loader shows for a uri.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ContentAttribute : ExportAttribute
    {
        public const string ContentContract = "FirstFloor.XamlSpy.Content";

        public ContentAttribute(string contentUri)
            : base(ContentContract, typeof(object))
        {
            ContentUri = contentUri;
        }

        public string ContentUri { get; private set; }
    }

    /// <summary>The metadata a content export carries.</summary>
    public interface IContentMetadata
    {
        string ContentUri { get; }
    }
}
