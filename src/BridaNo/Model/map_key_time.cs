/*
 * Pairs a string key with a time stamp in whole seconds, which update refreshes to the current
 * moment.
 */
using System;


namespace BridaNo.Model
{
    public class map_key_time
    {
        public map_key_time()
        {

        }
        public map_key_time(string _key)
        {
            key = _key;
        }
        public map_key_time(string _key, int _ticks)
        {
            key = _key;
            ticsk = _ticks;
        }
        public string key { get; set; }
        public int ticsk { get; set; }

        public void update()
        {
            // Converts the 1970-01-01 epoch into local clock time, so subtracting it from local
            // DateTime.Now gives the seconds since the epoch. The cast to int drops the fraction.
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            ticsk = (int)(DateTime.Now - dt).TotalSeconds;
        }
    }
}
