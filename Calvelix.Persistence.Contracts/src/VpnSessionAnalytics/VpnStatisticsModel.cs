/*
 * Holds one VPN session's statistics record: its id, its generic payload, its state, and its
 * creation and readiness timestamps.
 */
using System;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics
{
    public class VpnStatisticsModel<T>
    {
        public string SessionId 
        {
            get;
            set;
        }
        public T Data 
        {
            get;
            set;
        }
        public VpnStatisticsState State
        {
            get;
            set;
        }
        public DateTime CreatedOn
        {
            get;
            set;
        }
        /// <summary>
        /// This is not nullable and starts at DateTime.MinValue, so an unset readiness time shows
        /// up as that value.
        /// </summary>
        public DateTime BecameReadyOn
        {
            get;
            set;
        } = DateTime.MinValue;
    }
}
