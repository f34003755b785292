/// <summary>
/// Stores a settable name and always reports 3 as its kind code.
/// </summary>
internal sealed class NamedItem2 : TypeCodeBase
{
	private string name;

	public NamedItem2()
	{
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public override byte GetKindCode()
	{
		return 3;
	}
}
