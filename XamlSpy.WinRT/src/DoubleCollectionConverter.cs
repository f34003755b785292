/*
 * Converts between a text list of numbers and a DoubleCollection: the base helper parses the
 * string into a double array, which is then copied item by item into a new collection.
 */
using Windows.UI.Xaml.Media;

internal sealed class DoubleCollectionConverter : ValueConverterBase<DoubleCollection, double>
{
    public DoubleCollectionConverter() : base(new NumberListParser())
    {
    }

    /// <summary>
    /// An empty array from the parser gives an empty collection.
    /// </summary>
    public override DoubleCollection ConvertFrom(string s)
    {
        double[] array = this.ConvertFromInvariantStringHelper(s, null);

        DoubleCollection c = new DoubleCollection();
        foreach (double d in array)
        {
            c.Add(d);
        }

        return c;
    }

    public override string ConvertTo(DoubleCollection o)
    {
        // The collection is copied into a new array for the base helper, so an empty collection
        // yields an empty array.
        return this.ConvertToInvariantStringSerializerHelper(System.Linq.Enumerable.ToArray(o));
    }
}
