using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Stand-in for the analytics service: events are logged and kept in a list, not sent.
    /// </summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public List<string> events = new List<string>();

        public void CustomEvent(string eventId, string label = null)
        {
            string e = label == null ? eventId : eventId + ":" + label;
            events.Add(e);
            Log.i("event " + e);
        }
    }
}
