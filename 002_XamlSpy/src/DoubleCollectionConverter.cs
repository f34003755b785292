using Windows.UI.Xaml.Media;

internal sealed class DoubleCollectionConverter : ArrayConverterBase<DoubleCollection, double>
{
    public DoubleCollectionConverter() : base(new DoubleStringConverter())
    {
    }

    /// <summary>
    /// An empty array from the parser gives an empty collection.
    /// </summary>
    public override DoubleCollection ParseDoubleCollection(string s)
    {
        double[] array = this.a(s, null);

        DoubleCollection c = new DoubleCollection();
        foreach (double d in array)
        {
            c.Add(d);
        }

        return c;
    }

    public override string FormatDoubleCollection(DoubleCollection o)
    {
        return this.b(System.Linq.Enumerable.ToArray(o));
    }
}
