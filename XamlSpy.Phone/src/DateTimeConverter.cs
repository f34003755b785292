/// <summary>
/// Converts DateTime to and from text with the invariant culture both ways, so the written form
/// parses back on any device culture, apart from sub-second digits that the default format drops.
/// </summary>
internal sealed class DateTimeConverter : ReflectionAccessor<global::System.DateTime> {
    public DateTimeConverter() : base() {
    }

   public override global::System.DateTime ParseValue(string text) {
       return global::System.DateTime.Parse(text, global::System.Globalization.CultureInfo.InvariantCulture);
   }

   public override string FormatValue(global::System.DateTime value) {
       return value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
   }
}
