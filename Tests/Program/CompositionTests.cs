/*
 * Checks the program's dependency container. Every job's adapter interface must resolve to an
 * object that implements it, and the about box model must report the program's name and version.
 * Both tests go through the shared DependencyInjector.Instance, so they check the same
 * registrations the program itself uses.
 */
using System;
using ConfigurationSettings;
using InterfaceAdapters;
using InterfaceAdapters.Alerts;
using InterfaceAdapters.BearingConditioning;
using InterfaceAdapters.CommsDeviceSettings;
using InterfaceAdapters.DataSync;
using InterfaceAdapters.FaultLog;
using InterfaceAdapters.KeyParamDisplay;
using InterfaceAdapters.OperationalHistory;
using InterfaceAdapters.ParameterDisplay;
using InterfaceAdapters.PumpControl;
using InterfaceAdapters.PumpStatus;
using InterfaceAdapters.PumpUpdate;
using InterfaceAdapters.ShowDevices;
using InterfaceAdapters.ShowPumpDetails;
using InterfaceAdapters.UserConfiguration;
using nST2;
using Xunit;

namespace Tests.Program
{
    public class CompositionTests
    {
        [Theory]
        [InlineData(typeof(IShowDevicesAdapterUI))]
        [InlineData(typeof(IPumpDetailsStatusBarAdapter))]
        [InlineData(typeof(IModbusCommsSettingsAdapter))]
        [InlineData(typeof(IStatusGaugeAdapter))]
        [InlineData(typeof(IPumpControlAdapter))]
        [InlineData(typeof(IPumpStatusAdapter))]
        [InlineData(typeof(IAlertsDisplayAdapter))]
        [InlineData(typeof(IReadFaultLogAdapter))]
        [InlineData(typeof(IUserConfigurationAdapter))]
        [InlineData(typeof(IOperationalHistoryAdapter))]
        [InlineData(typeof(IParameterAdapter))]
        [InlineData(typeof(IDataCaptureAdapter))]
        [InlineData(typeof(IFeuuDataSyncAdapter))]
        [InlineData(typeof(IPumpUpdaterAdapter))]
        [InlineData(typeof(IBearingConditioningAdapter))]
        public void TheProgramsContainerResolvesEachJobsAdapter(Type adapter)
        {
            // Resolve takes the interface type at run time, so one theory covers all fifteen
            // adapters. The resolved object must be assignable to the requested interface.
            Assert.IsAssignableFrom(adapter, DependencyInjector.Instance.Resolve(adapter));
        }

        [Fact]
        public void TheAboutBoxShowsTheProgramsNameAndVersion()
        {
            var info = DependencyInjector.Instance.Resolve<IAboutBoxConfigModel>().AppVersionInfo;

            // The name and version are compared as one tuple, so a failure shows both.
            Assert.Equal(("nST2", "1.0.0"), (info.app_name_label, info.app_version_label));
        }
    }
}
