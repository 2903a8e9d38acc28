/*
 * Forwards analytics events to AppMetrica, with a parameter dictionary or as a bare name, as one
 * IStatSender that StatSender fans out to.
 */
using System.Collections.Generic;
using AppMetricaProviders;

namespace DRARITEC.Bears3.Stats
{
    public class AppMetricaSender : IStatSender
    {
        public void SendEvent(string eventName, Dictionary<string, object> dictionary)
        {
            AppMetrica.Instance.ReportEvent(eventName, dictionary);
        }

        public void SendSimpleEvent(string eventName)
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }
    }
}
