/// <summary>
/// The target type ValueRecord holds; it carries no members of its own.
/// </summary>
internal class TagBase
{
}
