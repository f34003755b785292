/// <summary>
/// Holds slots, tallies, a name, start, length and kind byte; all fields are private, and no member
/// shown here reads or writes them.
/// </summary>
internal sealed class ParsedBlock {
    private SlotInfo[] slots;
    private int start;
    private string name;
    private int length;
    private Tally[] tallies;
    private byte kind;

    public ParsedBlock() {
    }
}
