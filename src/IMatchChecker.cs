namespace SydaTia.Game
{
    /// <summary>
    /// Match rule handed to a grid; the classic grid does its own flood fill and passes none.
    /// </summary>
    public interface IMatchChecker
    {
    }
}
