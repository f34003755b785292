/*
 * One property for PropertyBinder: its name (null for content), its value as XAML text, and
 * whether it is written as an attribute or as a property element.
 */
internal sealed class PropertyEntry
{
	private string name;
	private string value;
	private bool isAttribute;

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetValue()
	{
		return value;
	}

	public void SetValue(string value)
	{
		this.value = value;
	}

	public bool IsAttribute()
	{
		return isAttribute;
	}

	public void SetIsAttribute(bool value)
	{
		isAttribute = value;
	}
}
