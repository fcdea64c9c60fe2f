namespace Ixberex
{
    /// <summary>
    /// Resource loader handle; the game only keeps a field of this type.
    /// </summary>
    public class ResLoader
    {
    }
}
