namespace SydaTia.Game
{
    /// <summary>
    /// Guide ids as ints, since GuideMgr.IsGuideFinish takes an int (2 is the classic red-pack guide).
    /// </summary>
    public static class GuideID
    {
        public const int ClassicModeClearGuide = 1;
    }
}
