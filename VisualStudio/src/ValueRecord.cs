/// <summary>
/// Holds a byte flag, an integer count and a TagBase target behind plain getters and setters, with
/// no validation; new instances start at zero and null.
/// </summary>
internal sealed class ValueRecord
{
    private byte flag;

    private int count;

    private TagBase target;

    public ValueRecord()
    {
    }

    public byte GetFlag() => this.flag;

    public void SetFlag(byte value)
    {
        this.flag = value;
    }

    public int GetCount() => this.count;

    public void SetCount(int value)
    {
        this.count = value;
    }

    public TagBase GetTarget() => this.target;

    public void SetTarget(TagBase value)
    {
        this.target = value;
    }
}
