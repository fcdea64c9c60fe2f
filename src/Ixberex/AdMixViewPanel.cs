namespace Ixberex
{
    /// <summary>
    /// An animated panel that may show an ad view; the ads are AdHelper's stand-in, so it adds
    /// nothing here.
    /// </summary>
    public class AdMixViewPanel : AbstractAnimPanel
    {
    }
}
