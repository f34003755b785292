/// <summary>
/// Base for descriptors that report a one-byte kind code through GetKindCode.
/// </summary>
internal abstract class TypeCodeBase {
    public abstract byte GetKindCode();

    protected TypeCodeBase() {
    }
}
