/*
 * Receives operational history for display in six groups: identity, drive identity, three pump
 * history sets and drive history. Each group has a callback taking an index, a name and a value,
 * with history values given as a string array plus units, and an adder taking a prepared
 * ParameterDisplayData row. RemoveDisplayParameters takes no group argument.
 */
namespace InterfaceAdapters.Presenters
{
    public interface IOperationalHistoryDisplay
    {
        void IdDataAvailable(int itemIndex, string itemName, string value);

        void DriveIdDataAvailable(int itemIndex, string itemName, string value);

        void PumpHistory1DataAvailable(int itemIndex, string itemName, string[] value, string units);

        void PumpHistory2DataAvailable(int itemIndex, string itemName, string[] value, string units);

        void PumpHistory3DataAvailable(int itemIndex, string itemName, string[] value, string units);

        void DriveHistoryDataAvailable(int itemIndex, string itemName, string[] value, string units);

        void AddIdDataParameterDisplayData(ParameterDisplayData displayData);

        void AddDriveIdParameterDisplayData(ParameterDisplayData displayData);

        void AddPumpHistory1ParamDisplayData(ParameterDisplayData displayData);

        void AddPumpHistory2ParamDisplayData(ParameterDisplayData displayData);

        void AddPumpHistory3ParamDisplayData(ParameterDisplayData displayData);

        void AddDriveHistoryParamDisplayData(ParameterDisplayData displayData);

        void RemoveDisplayParameters();
    }
}
