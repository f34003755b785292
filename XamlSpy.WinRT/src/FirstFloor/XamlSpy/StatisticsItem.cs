using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy
{
    /// <summary>
    /// Part of statistics against a visual tree.
    /// </summary>
    [DataContract(Name = "s")]
    public class StatisticsItem
    {
        /// <summary>
        /// Create a new <see cref="StatisticsItem"/> instance.
        /// </summary>
        public StatisticsItem()
        {
        }

        /// <summary>
        /// Gets the name of this item.
        /// </summary>
        [DataMember(Name = "n")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the description associated with the quantity.
        /// </summary>
        [DataMember(Name = "d")]
        public string Description { get; set; }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        [DataMember(Name = "q")]
        public int Quantity { get; set; }
    }
}
