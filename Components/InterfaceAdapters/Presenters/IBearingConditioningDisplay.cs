/*
 * Exposes the bearing conditioning phase number currently shown.
 */
namespace InterfaceAdapters.Presenters
{
    public interface IBearingConditioningDisplay
    {
        int CurrentPhaseNumber { get; set; }
    }
}
