using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Guide progress; finished guides are kept in PlayerPrefs.
    /// </summary>
    public class GuideMgr : TMonoSingleton<GuideMgr>
    {
        public bool IsGuideFinish(int guideId)
        {
            return PlayerPrefs.GetInt("guide_" + guideId, 0) == 1;
        }
    }
}
