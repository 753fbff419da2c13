namespace InterfaceAdapters.ParameterDisplay
{
    using CoreComponents.BoundaryInterfaces;
    using InterfaceAdapters.Presenters;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Connects a parameter presenter to the parameter grid and reads its values.
    /// </summary>
    public interface IParameterAdapter
    {
        /// <summary>
        /// Register presenter used to display the grid.
        /// </summary>
        void RegisterPresenter(IParameterPresenter presenter);

        /// <summary>
        /// Display the grid
        /// </summary>
        /// <param name="presenter">The presenter that has the layouts</param>
        void AddParametersToView(IParameterPresenter presenter);

        /// <summary>
        /// Remove parameters from view if they are currently in view.
        /// </summary>
        /// <param name="presenter">The presenter that has the layouts</param>
        void RemoveParametersFromView(IParameterPresenter presenter);

        /// <summary>
        /// Reads the data values
        /// </summary>
        /// <param name="paramCollection"></param>
        void ReadParamValue(ObservableCollection<DisplayParameter> paramCollection);

        /// <summary>
        /// Initialise the unit of measure grid.
        /// </summary>
        void InitGrid();
    }
}
