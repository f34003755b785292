using System;

/// <summary>
/// Event arguments carrying an identifier and a name.
/// </summary>
internal sealed class IdentifiedEventArgs : EventArgs
{
    private int id;
    private string name;

    public IdentifiedEventArgs(int id, string name)
    {
        this.SetId(id);
        this.SetName(name);
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public int GetId()
    {
        return this.id;
    }

    private void SetId(int value)
    {
        this.id = value;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string GetName()
    {
        return this.name;
    }

    private void SetName(string value)
    {
        this.name = value;
    }
}
