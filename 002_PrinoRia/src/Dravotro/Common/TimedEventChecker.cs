/*
 * Reports true when eventCnt events arrive with every gap between consecutive ones at most
 * timeoutMS. A longer gap restarts the count at one, with the current event as the first. Reaching
 * the count resets the checker.
 */
using System;

namespace Dravotro.Common
{
    /// <summary>
    /// Checks if a sequence of events happens inside a given timeframe
    /// </summary>
    public class TimedEventChecker
    {
        private readonly long _timeoutMS;
        private readonly int _eventCnt;
        private DateTime _lastTime;
        private int _counter;

        public TimedEventChecker(int timeoutMS, int eventCnt)
        {
            _timeoutMS = timeoutMS;
            _eventCnt = eventCnt;
            Reset();
        }

        public int EventCount => _counter;

        public bool EventOccurred()
        {
            var now = DateTime.Now;
            if (_counter == 0)
                _lastTime = now;
            // The first event counts as a zero gap. With a timeout of 500 and a count of 3, events
            // at 0, 300 and 700 ms give gaps of 0, 300 and 400, so the third returns true. A third
            // event at 900 ms gives a gap of 600 and sets _counter back to 1.
            var tDif = (long)((now - _lastTime).TotalMilliseconds);
            _lastTime = now;
            ++_counter;
            if (tDif <= _timeoutMS)
            {
                if (_counter == _eventCnt)
                {
                    Reset();
                    return true;
                }
            }
            else
                _counter = 1;
            return false;
        }

        public void Reset()
        {
            _lastTime = new DateTime(0);
            _counter = 0;
        }
    }
}
