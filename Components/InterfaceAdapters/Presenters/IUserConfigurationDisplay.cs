/*
 * Receives user configuration items by index, name, value and allowed values, prepared display
 * rows, and default values by name, and removes displayed parameters.
 */
namespace InterfaceAdapters.Presenters
{
    using System.Collections.Generic;

    public interface IUserConfigurationDisplay
    {
        void UserConfigDataAvailable(int itemIndex, string itemName, string value, IEnumerable<string> valueRange);

        void AddDataParameterDisplayData(ParameterDisplayData displayData);

        void AddDefaultParameterValue(string name, string value);

        void RemoveDisplayParameters();
    }
}
