namespace Ixberex
{
    /// <summary>
    /// Stand-in for the analytics service: events are logged, not sent.
    /// </summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, string label = null)
        {
            string e = label == null ? eventId : eventId + ":" + label;
            Log.i("event " + e);
        }
    }
}
