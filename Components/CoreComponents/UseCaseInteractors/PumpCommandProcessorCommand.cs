namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// The command to send to the pump; NotSpecified until one is set.
    /// </summary>
    public class PumpCommandProcessorCommand
    {
        public PumpCommandProcessorRequestType RequestType { get; set; }
    }
}
