/// <summary>
/// Options for the XML writer. IncludeAll, false by default, also writes default values and
/// identity matrix transforms; MaxDepth, 250 by default, limits the writer's framework-element
/// counter.
/// </summary>
internal sealed class WriterOptions
{
	private bool includeAll;
	private int maxDepth;
	public WriterOptions()
	{
		this.SetIncludeAll(false);
		this.SetMaxDepth(250);
	}
	public bool GetIncludeAll()
	{
		return this.includeAll;
	}
	public void SetIncludeAll(bool value)
	{
		this.includeAll = value;
	}
	public int GetMaxDepth()
	{
		return this.maxDepth;
	}
	public void SetMaxDepth(int value)
	{
		this.maxDepth = value;
	}
}
