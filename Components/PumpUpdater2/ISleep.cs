/*
 * Abstracts an awaitable millisecond delay so waits can be swapped out.
 */
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public interface ISleep
    {
        Task ForMs(int ms);
    }
}
