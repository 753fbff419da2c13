using System;
using System.Threading;

namespace Tests.Jobs
{
    /// <summary>
    /// Waits for what the program does on its own threads.
    /// </summary>
    public static class Until
    {
        /// <summary>
        /// True once the condition holds, false when it still does not after the timeout.
        /// </summary>
        public static bool True(Func<bool> condition, int timeoutMs = 20000)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
