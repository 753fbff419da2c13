/*
 * Pairs a pump update's type with the stage the update process has reached.
 */
namespace CoreComponents.DomainEntities
{
    public class PumpUpdateSettings
    {
        public PumpUpdateType UpdateType { get; set; }
        public PumpUpdateProcessStage UpdateProcessStage { get; set; }
    }
}
