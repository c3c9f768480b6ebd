/*
 * Stores a bool as an int and updates it with Interlocked, so reads and writes are atomic across
 * threads.
 */
using System.Threading;

namespace Dalrotia.SavapiNET
{
    public class ThreadSafeBool
    {
        private int _value;

        public ThreadSafeBool()
        {
        }

        public ThreadSafeBool(bool initial)
        {
            SafeValue = initial;
        }

        public bool SafeValue
        {
            get
            {
                // Comparing with 0 and writing 0 leaves the value unchanged.
                return Interlocked.CompareExchange(ref _value, 0, 0) != 0;
            }
            set
            {
                Interlocked.Exchange(ref _value, value ? 1 : 0);
            }
        }
    }
}
