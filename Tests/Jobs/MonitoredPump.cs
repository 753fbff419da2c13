using System;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters;
using SolmeTor;
using SolmeTor.Pump;

namespace Tests.Jobs
{
    /// <summary>
    /// The pump stand-in with the monitoring chain the program's container builds: one full-scale
    /// reader, one pump monitor and its gateway, which the parameter display interactor points at
    /// the active pump.
    /// </summary>
    public sealed class MonitoredPump : IDisposable
    {
        public ConnectedPump Pump { get; } = new ConnectedPump();
        public FullScaleValuesReader FullScaleValues { get; }
        public PumpMonitor Monitor { get; }
        public ParameterDataCache Cache { get; }
        public PumpMonitorGateway MonitorGateway { get; }
        public UpdateParameterDisplayInteractor DisplayInteractor { get; }

        public MonitoredPump()
        {
            FullScaleValues = new FullScaleValuesReader(Pump.Controller, Pump.Broker, Pump.Logger);
            Monitor = new PumpMonitor(Pump.Controller, Pump.Config, Pump.Logger, FullScaleValues);
            Cache = new ParameterDataCache(Pump.Logger);
            MonitorGateway = new PumpMonitorGateway(Monitor, Pump.Config, Pump.Logger, Cache);
            DisplayInteractor = new UpdateParameterDisplayInteractor(Pump.Broker, MonitorGateway);
        }

        public void Dispose()
        {
            MonitorGateway.Dispose();
            Pump.Dispose();
        }
    }
}
