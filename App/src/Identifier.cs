/// <summary>
/// An integer id that belongs to a group.
/// </summary>
internal sealed class Identifier
{
    private int id;
    private readonly int group;

    public Identifier(int value, int group)
    {
        SetId(value);
        this.group = group;
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <returns>The id.</returns>
    public int Id()
    {
        return id;
    }

    /// <summary>
    /// Sets the id.
    /// </summary>
    /// <param name="value">The id.</param>
    public void SetId(int value)
    {
        id = value;
    }

    /// <summary>
    /// Gets the group.
    /// </summary>
    /// <returns>The group.</returns>
    public int Group()
    {
        return group;
    }

    public override bool Equals(object val)
    {
        Identifier other = val as Identifier;
        if (other == null)
        {
            return false;
        }
        return IsSameId(other);
    }

    public bool IsSameId(Identifier other)
    {
        return other.Id() == Id();
    }

    /// <summary>
    /// Tests whether or not two <see cref="Identifier" /> instances are equal.
    /// </summary>
    /// <param name="a">Value 1.</param>
    /// <param name="b">Value 2.</param>
    /// <returns><see langword="true" /> if the instances are equal, <see langword="false" /> otherwise.</returns>
    public static bool operator ==(Identifier a, Identifier b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        return a.IsSameId(b);
    }

    /// <summary>
    /// Tests whether or not two <see cref="Identifier" /> instances differ.
    /// </summary>
    /// <param name="a">Value 1.</param>
    /// <param name="b">Value 2.</param>
    /// <returns><see langword="true" /> if the instances are not equal, <see langword="false" /> otherwise.</returns>
    public static bool operator !=(Identifier a, Identifier b)
    {
        return !(a == b);
    }

    public override int GetHashCode()
    {
        return Id().GetHashCode();
    }

    public override string ToString()
    {
        return Id().ToString();
    }
}
