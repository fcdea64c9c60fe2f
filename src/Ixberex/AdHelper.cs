using System;

namespace Ixberex
{
    /// <summary>
    /// Stand-in for the ad service: no ad is shown. A rewarded ad is ready and completes at once,
    /// unless a test sets adReady or adFails.
    /// </summary>
    public class AdHelper : TSingleton<AdHelper>
    {
        public bool adReady = true;
        public bool adFails = false;

        public bool IsADRewardReady()
        {
            return adReady;
        }

        public void ShowRewardAD(Action onSuccess, string placement, Action onFail, string tag)
        {
            Action done = adReady && !adFails ? onSuccess : onFail;
            if (done != null)
            {
                done();
            }
        }

        public void ShowInterAD(string placement, string tag)
        {
            Log.i("inter ad " + placement + " " + tag);
        }
    }
}
