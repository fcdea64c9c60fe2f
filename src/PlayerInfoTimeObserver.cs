using System;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Keeps PlayerInfoData.lastPlayTime at the current time (unix seconds).
    /// </summary>
    public class PlayerInfoTimeObserver : ITimeObserver
    {
        public void OnTimeUpdate()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().SetLastPlayTime(now.ToString());
        }
    }
}
