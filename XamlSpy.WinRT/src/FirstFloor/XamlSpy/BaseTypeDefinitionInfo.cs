/*
 * GetTypeIds yields the type's own TypeId first, then every id in BaseTypeIds in order, evaluated
 * lazily.
 */
namespace FirstFloor.XamlSpy
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "bt")]
    public partial class BaseTypeDefinitionInfo
    {
        public IEnumerable<int> GetTypeIds()
        {
            yield return TypeId;
            foreach (var id in BaseTypeIds)
            {
                yield return id;
            }
        }
    }
}
