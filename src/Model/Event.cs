/*
 * Attendance events: AttendanceEvent is a row of the event table (rewards keyed by check-in number
 * 1..N, the last one the final prize); AttendanceEventRecord is the player's state in one event.
 */
using System;
using System.Collections.Generic;

namespace BlackSurvival.Model
{
    public class AttendanceEvent
    {
        public int eventId;
        public Dictionary<int, Goods> rewards;
    }

    public class AttendanceEventRecord
    {
        public int eventId;
        /// <summary>Check-ins made so far.</summary>
        public int attendanceCount;
        /// <summary>True when the last check-in was made on this login (its reward is still to show).</summary>
        public bool isActivatedNow;
        /// <summary>Expiry in the server's clock zone.</summary>
        public DateTime expireDtm;

        public bool isExpired()
        {
            return this.expireDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour()) <= DateTime.UtcNow;
        }
    }
}
