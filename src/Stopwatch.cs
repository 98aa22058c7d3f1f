/*
 * Measures elapsed wall-clock time between a start and an optional stop, using DateTime.Now. Both
 * constructors start timing at once, and Time reads as a running stopwatch until a stop time later
 * than the start has been set.
 */
using System;

namespace IxmeRio
{
    public class Stopwatch
    {
        DateTime dtStartTime;
        DateTime dtStopTime;
        string sName;

        public Stopwatch()
        {
            dtStartTime = DateTime.Now;
        }

        public Stopwatch(string Name)
        {
            dtStartTime = DateTime.Now;
            this.sName = Name;
        }

        public DateTime StartTime
        {
            get
            {
                return dtStartTime; 
            }
            set
            {
                dtStartTime = value; 
            }
        }

        public DateTime StopTime
        {
            get
            {
                return dtStopTime;
            }
            set
            {
                dtStopTime = value;
            }
        }

        public TimeSpan Time
        {
            get
            {
                // Before Stop is called the stop time is DateTime.MinValue, and after a fresh
                // Start it is earlier than the start, so in both cases this reports the time
                // elapsed until now.
                if (dtStopTime > dtStartTime)
                    return dtStopTime - dtStartTime;
                else
                    return DateTime.Now - dtStartTime;
            }
        }

        public string Name
        {
            get
            {
                return sName;     
            }
            set
            {
                sName = value;
            }
        }

        public void Start()
        {
            dtStartTime = DateTime.Now;
        }

        public void Start(DateTime When)
        {
            dtStartTime = When;
        }

        public void Stop()
        {
            dtStopTime = DateTime.Now;
        }

        public void Stop(DateTime When)
        {
            dtStopTime = When;
        }
    }
}
