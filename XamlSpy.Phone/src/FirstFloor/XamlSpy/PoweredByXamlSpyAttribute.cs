namespace FirstFloor.XamlSpy
{
    using System;

    /// <summary>
    /// Represents attribute added to calling assemblies thus
    /// allowing XamlSpy registration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PoweredByXamlSpyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoweredByXamlSpyAttribute" /> class.
        /// </summary>
        public PoweredByXamlSpyAttribute()
        {
        }
    }
}
