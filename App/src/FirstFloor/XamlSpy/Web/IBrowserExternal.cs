namespace FirstFloor.XamlSpy.Web
{
    /// <summary>The external object exposed to the scripts of the browser.</summary>
    public interface IBrowserExternal
    {
        /// <summary>Gets or sets the exec script result.</summary>
        object ExecScriptResult { get; set; }
    }
}
