/*
 * Marker attribute with no members, applicable only to assemblies.
 */
namespace FirstFloor.XamlSpy
{
    using global::System;

    [AttributeUsage(AttributeTargets.Assembly)]
    public class PoweredByXamlSpyAttribute : Attribute
    {
    }
}
