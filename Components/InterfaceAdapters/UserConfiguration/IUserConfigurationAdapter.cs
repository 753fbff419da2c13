/*
 * User configuration operations: read, get defaults, load from or save to a file, and write
 * prepared values, while subscribers receive pump status data through an event.
 */
namespace InterfaceAdapters.UserConfiguration
{
    using CoreComponents.DomainEntities;
    using InterfaceAdapters.Presenters;
    using System;
    using System.Collections.Generic;

    public interface IUserConfigurationAdapter
    {
        void AddPresenter(IUserConfigurationDisplay presenter);

        void ReadConfig();

        void GetDefaults();

        IDictionary<string, object> LoadConfigFromFile();

        void SaveConfigToFile(IEnumerable<ParameterDisplayData> data);

        /// <summary>
        /// Model has already been populated with data so write.
        /// </summary>
        void WriteConfig(IEnumerable<ParameterDisplayData> parameterData);

        event Action<PumpStatusData> OnPumpStatusData;
     }
}
