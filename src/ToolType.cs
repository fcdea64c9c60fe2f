namespace SydaTia.Game
{
    /// <summary>
    /// Classic-mode props, passed as an int to the out-of-props panel.
    /// </summary>
    public enum ToolType
    {
        Refresh,
        ClickClear,
        ClickToChange,
    }
}
