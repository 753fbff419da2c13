namespace nST2.viewmodels
{
    /// <summary>
    /// The main window's tabs, in their order: the value is the tab index.
    /// </summary>
    public enum MainSections
    {
        Pump,
        Alerts,
        FaultLog,
        OperationalHistory,
        UserConfiguration,
        DataCapture,
        PumpUpdate,
        DataSync,
        ParameterView,
        BearingConditioning
    }
}
