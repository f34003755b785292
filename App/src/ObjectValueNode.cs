/// <summary>
/// Holds any object as a VariantBase with type code 21. Assign accepts every source, whatever its
/// type code, by taking its boxed value, so unlike the numeric nodes it never throws for an unknown
/// code.
/// </summary>
internal sealed class ObjectValueNode : VariantBase {
    private object value;

    public ObjectValueNode() {
    }

    public object GetObject() {
        return value;
    }

    public void SetObject(object newValue) {
        value = newValue;
    }

    public override object GetBoxedValue() {
        return GetObject();
    }

    public override void SetValue2(object boxed) {
        SetObject(boxed);
    }

    public override int GetTypeCode() => 21;

    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        SetObject(source.GetBoxedValue());
        return this;
    }

    public override VariantBase Clone() {
        var copy = new ObjectValueNode();
        copy.SetObject(value);
        copy.Tag(Tag());
        return copy;
    }
}
