/*
 * Names an app package by a source Uri and a local file path string, as data contract "pi".
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract(Name = "pi")]
    public class PackageInfo
    {
        [DataMember(Name = "s")]
        public Uri Source { get; set; }

        [DataMember(Name = "lfs")]
        public string LocalFileSource { get; set; }
    }
}
