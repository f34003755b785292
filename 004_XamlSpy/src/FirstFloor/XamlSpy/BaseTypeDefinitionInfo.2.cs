/*
 * Returns the type's own ID first, then its base type IDs in their stored order.
 */
using System.Collections.Generic;

namespace FirstFloor.XamlSpy {
    [System.Runtime.Serialization.DataContractAttribute(Name = "bt")]
    public partial class BaseTypeDefinitionInfo {
        public IEnumerable<int> GetTypeIds() {
            yield return this.TypeId;
            foreach (var id in this.BaseTypeIds)
                yield return id;
        }
    }
}
