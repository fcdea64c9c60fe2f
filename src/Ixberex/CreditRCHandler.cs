using System;

namespace Ixberex
{
    /// <summary>
    /// Base of the remote config handlers; each fetches its key in Init.
    /// </summary>
    public class CreditRCHandler
    {
        public virtual void Init(string channelId) { }

        /// <summary>
        /// Hands a non-empty value of the key to onValue; a failure is logged and the default stays.
        /// </summary>
        protected void Fetch(string key, string channelId, Action<string> onValue)
        {
            TSingleton<CreditServerMgr>.S.Call(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(key, channelId), d =>
            {
                string v = (string)d["v"];
                if (!string.IsNullOrEmpty(v)) onValue(v);
            });
        }
    }
}
