namespace Ixberex
{
    /// <summary>
    /// The framework's own panels (prefabs at UI/name like the game's).
    /// </summary>
    public enum EngineUI
    {
        MaskPanel,
    }
}
