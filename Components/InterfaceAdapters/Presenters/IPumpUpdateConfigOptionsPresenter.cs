/*
 * Sets up the update options view for a client interface software, firmware or parameter set
 * update, and shows a collection of update display items.
 */
namespace InterfaceAdapters.Presenters
{
    using System.Collections.Generic;
    
    public interface IPumpUpdateConfigOptionsPresenter
    {
        void SetupDisplayForClientInterfaceSoftwareUpdate();

        void SetupDisplayForFirmwareUpdate();

        void SetupDisplayForParameterSetUpdate();

        void ShowPumpUpdateDisplayItems(ICollection<PumpUpdateConfigDisplayItem> displayItems);
    }
}
