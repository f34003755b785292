/*
 * Describes one type for the inspection client as a data contract: TypeId links it back to the
 * type on the device, while name, namespace, assembly, standard values, nullability and collection
 * details are serialized under short member names. FullTypeName and AssemblyName are derived on
 * demand from those members and cached after first use, and ToString returns the full name, so the
 * client shows types by namespace-qualified name.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy
{
    /// <summary>
    /// Basic information about a type.
    /// </summary>
    [DataContract(Name = "t")]
    public partial class TypeDefinitionInfo
    {
        /// <summary>
        /// Cache behind FullTypeName; it has no DataMember, so it is not serialized, and it is
        /// filled only on first read.
        /// </summary>
        private string fullTypeName;

        /// <summary>
        /// Cache behind AssemblyName, filled on first read.
        /// </summary>
        private System.Reflection.AssemblyName assemblyName;

        /// <summary>
        /// Create a new <see cref="TypeDefinitionInfo"/> instance.
        /// </summary>
        public TypeDefinitionInfo()
        {
        }

        /// <summary>
        /// Gets or sets the type ID represents the type.
        /// </summary>
        [DataMember(Name = "i")]
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the type name without namespace.
        /// </summary>
        [DataMember(Name = "t")]
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets the namespace the type belongs to.
        /// </summary>
        [DataMember(Name = "n")]
        public string Namespace { get; set; }

        /// <summary>
        /// Gets or sets the assembly full name the type belongs to.
        /// </summary>
        [DataMember(Name = "a")]
        public string AssemblyFullName { get; set; }

        /// <summary>
        /// Get or sets the list of standard values.
        /// </summary>
        [DataMember(Name = "v")]
        public string[] StandardValues { get; set; }

        /// <summary>
        /// Gets or sets the value determining whether <see cref="StandardValues"/> is exclusive.
        /// </summary>
        [DataMember(Name = "e")]
        public bool StandardValuesExclusive { get; set; }

        /// <summary>
        /// Gets or sets the value determining whether instance is nullable.
        /// </summary>
        [DataMember(Name = "in")]
        public bool IsNullable { get; set; }

        /// <summary>
        /// Gets or sets the value determining whether instance is DependencyObject.
        /// </summary>
        [DataMember(Name = "o")]
        public bool IsDependencyObject { get; set; }

        /// <summary>
        /// Gets or sets the collection type. 
        /// </summary>
        [DataMember(Name = "ct")]
        public CollectionType CollectionType { get; set; }

        /// <summary>
        /// Get or sets the list of collection member values.
        /// </summary>
        [DataMember(Name = "cmv")]
        public string[] CollectionMemberValues { get; set; }

        /// <summary>
        /// Gets the full type name (namespace + "." + type name).
        /// </summary>
        public string FullTypeName
        {
            get
            {
                // Computed once, so changes to Namespace or TypeName after the first read are not
                // reflected. For example, Namespace "Windows.UI.Xaml.Controls" and TypeName "Grid"
                // give "Windows.UI.Xaml.Controls.Grid", and a null Namespace gives ".Grid".
                if (fullTypeName == null)
                {
                    fullTypeName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this.Namespace, this.TypeName);
                }
                return fullTypeName;
            }
        }

        /// <summary>
        /// Gets the a reference of <see cref="AssemblyName" /> represents <see cref="AssemblyFullName" />.
        /// </summary>
        public System.Reflection.AssemblyName AssemblyName
        {
            get
            {
                // Parsed from AssemblyFullName on first read and reused afterwards, so it keeps
                // the value AssemblyFullName had at that time.
                if (assemblyName == null)
                {
                    assemblyName = new System.Reflection.AssemblyName(this.AssemblyFullName);
                }
                return assemblyName;
            }
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        public override string ToString()
        {
            return this.FullTypeName;
        }
    }
}
