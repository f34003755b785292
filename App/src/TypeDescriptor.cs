/// <summary>
/// A type descriptor with kind code 2 holding flags, a name, a primary ParameterState, alias and
/// fallback arrays and a single fallback, all exposed by plain getters and setters.
/// </summary>
internal sealed class TypeDescriptor : TypeCodeBase {
    byte flags;
    ParameterState primary;
    string name;
    ParameterState[] aliases;
    ParameterState[] fallbacks;
    ParameterState fallback;

    public TypeDescriptor() {
    }

    public byte GetFlags() { return flags; }
    public void SetFlags(byte value) { flags = value; }
    /// <summary>
    /// Flag bit 2 means read-only and bit 1 means visible; for example, flags 3 is both and flags 2
    /// is read-only but not visible.
    /// </summary>
    public bool IsReadOnly() => (GetFlags() & 2) != 0;
    public bool IsVisible() => (GetFlags() & 1) != 0;
    public ParameterState GetPrimary() { return primary; }
    public void SetPrimary(ParameterState value) { primary = value; }
    public string GetName() { return name; }
    public void SetName(string value) { name = value; }
    public ParameterState[] GetAliases() { return aliases; }
    public void SetAliases(ParameterState[] value) { aliases = value; }
    public ParameterState[] GetFallbacks() { return fallbacks; }
    public void SetFallbacks(ParameterState[] value) { fallbacks = value; }
    public ParameterState GetFallback() { return fallback; }
    public void SetFallback(ParameterState value) { fallback = value; }

    public override byte GetKindCode() => 2;
}
