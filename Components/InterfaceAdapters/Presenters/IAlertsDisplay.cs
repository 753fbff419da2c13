/*
 * Presents alerts: takes a sequence of alert data, holds an observable collection of display rows,
 * and updates an alert count.
 */
namespace InterfaceAdapters.Presenters
{
    using CoreComponents.BoundaryInterfaces;
    using System.Collections.Generic;
    
    public interface IAlertsDisplay
    {
        System.Collections.ObjectModel.ObservableCollection<AlertsDisplayData> AlertsDisplayData { get; set; }

        void DisplayAlertsInformation(IEnumerable<AlertsData> alerts);

        void UpdateAlertsCount();
    }
}
