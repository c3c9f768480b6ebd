/*
 * Plain container pairing the first-connection time with a running connection count.
 */
using System;

namespace Calvelix.Service.Persistence
{
    public class AnalyticSettings
    {
        public DateTime TimeOfFirstConnection { get; set; }
        public int TotalConnectionsCount { get; set; }
    }
}
