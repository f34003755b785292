/*
 * Follows a chain of sources through rc(). GetBaseSources yields only the later sources and leaves
 * out this one. GetAllProperties yields rf() of this source first, then of each later source.
 */
using System.Collections.Generic;

internal sealed partial class IPropertySource
{
    public IEnumerable<IPropertySource> GetBaseSources()
    {
        for (var source = rc(); source != null; source = source.rc())
        {
            yield return source;
        }
    }

    public IEnumerable<ClrProperty> GetAllProperties()
    {
        for (var source = this; source != null; source = source.rc())
        {
            foreach (var property in source.rf())
            {
                yield return property;
            }
        }
    }
}
