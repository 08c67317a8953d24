// Stand-in for the maker's TorlaVex.Analysis (not served): every event goes to the trace output.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TorlaVex.Common.Enums;

namespace TorlaVex.Analysis
{
    public static class AnalysisManager
    {
        public static void ReportCustomEvent(string eventName, List<KeyValuePair<string, object>> properties)
        {
            Trace.WriteLine($"Event {eventName}: {string.Join(", ", (properties ?? new List<KeyValuePair<string, object>>()).Select(p => $"{p.Key}={p.Value}"))}");
        }

        /// <summary>
        /// price is in hundredths of the unit.
        /// </summary>
        public static void ReportPurchase(AccountCategory payChannel, int price, string unit, string platform, string orderId, bool success, string message)
        {
            Trace.WriteLine($"Purchase {payChannel}: {price / 100.0} {unit} on {platform}, order {orderId}, success {success} {message}");
        }
    }
}
