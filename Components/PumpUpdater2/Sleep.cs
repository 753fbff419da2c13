/*
 * Implements ISleep with Task.Delay, so waiting blocks no thread.
 */
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public class Sleep : ISleep
    {
        public Task ForMs(int ms)
        {
            return Task.Delay(ms);
        }
    }
}
