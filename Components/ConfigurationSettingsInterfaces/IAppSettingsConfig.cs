/*
 * Declares read access to the program's configuration model, from scan settings and device
 * profiles to display, sequence and alert definitions. Most lookups take the active device or a
 * parameter key, and the implementation decides how each is resolved.
 */
using System.Collections.Generic;
using DeviceDataModel;
using DeviceDataModel.Alerts;
using DeviceDataModel.Profile;

namespace ConfigurationSettingsInterfaces
{
    /// <summary>
    /// The program's configuration: device profiles, parameters, displays, sequences, alerts and
    /// scan settings, and the family and variant of the active device.
    /// </summary>
    public interface IAppSettingsConfig
    {
        DeviceScanSettings DeviceScanSettings { get; }
        DeviceProfileGroup<DeviceReferenceDataProfile> DeviceProfiles { get; }
        /// <summary>
        /// Settable, unlike the other groups, so the whole parameter profile set can be replaced at
        /// run time.
        /// </summary>
        DeviceParameterGroup<DeviceParameterProfile> DeviceParameterConfig { get; set; }
        UserParameterDefinitionModel UserParameters { get; }
        DisplayConfigSettings DisplaySettings { get; }
        DisplayConfigSettings DisplayParamsForParameterView { get; }
        DeviceOperationSequences OperationSequences { get; }
        string DeviceFamily { get; set; }
        string DeviceVariant { get; set; }

        Sequence GetSequenceForActiveDevice(DeviceData activeDevice, string sequenceId);
        DeviceParameterProfile GetDeviceParameter(string parameterName);
        /// <summary>
        /// Same lookup as the name overload, keyed by the parameter's ushort address instead.
        /// </summary>
        DeviceParameterProfile GetDeviceParameter(ushort paramAddress);
        ParameterMetaData GetParameterMetaData(string paramName);
        AlertsSpecificationData GetWarningAlertsSpecification();
        AlertsSpecificationData GetFaultAlertsSpecification();
        ExtendedHistory GetExtendedHistoryParamsForActiveDevice(DeviceData activeDevice);
        /// <summary>
        /// Family and variant are passed in, so a caller can ask about a device other than the one
        /// held in DeviceFamily and DeviceVariant.
        /// </summary>
        IEnumerable<Element> GetFeatureDisplayElements(string functionId, string deviceFamily, string deviceVariant);
    }
}
