/*
 * Tests the parameter view on a MonitoredPump, with a ParameterAdapter built as the container
 * does. The adapter moves parameters picked from the full set into the grid and reads their values
 * from the pump. InitGrid fills FullParameterSet; setting Selected and calling AddParametersToView
 * moves the picked ones, and their values arrive later, so the tests wait for them. The other
 * tests fill ParameterSet directly and call ReadParamValue, once with an address that has no
 * profile and once with no active device.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.ParameterDisplay;
using InterfaceAdapters.Presenters;
using Xunit;

namespace Tests.Jobs
{
    public class ParameterViewTests
    {
        private class ParameterGrid : IParameterPresenter
        {
            /// <summary>
            /// ParameterSet is the grid, and FullParameterSet holds the parameters still on offer;
            /// the adapter fills both through this presenter.
            /// </summary>
            public ObservableCollection<DisplayParameter> ParameterSet { get; set; } = new ObservableCollection<DisplayParameter>();

            public ObservableCollection<DisplayParameterView> FullParameterSet { get; set; } = new ObservableCollection<DisplayParameterView>();
        }

        /// <summary>
        /// The adapter as the program's container joins it, with a grid registered.
        /// </summary>
        private static (ParameterAdapter, ParameterGrid) Join(MonitoredPump monitored)
        {
            var pump = monitored.Pump;
            var gateway = new ParameterViewGateway(pump.Controller, pump.Config);
            var adapter = new ParameterAdapter(pump.Config, gateway, monitored.MonitorGateway, pump.Broker, new ParameterViewInteractor(gateway));
            var grid = new ParameterGrid();
            adapter.RegisterPresenter(grid);
            return (adapter, grid);
        }

        [Fact]
        public void PickedParametersAreMovedToTheGrid_AndShowTheirTextsAndRawValuesAtTheirAddresses()
        {
            using var pump = new MonitoredPump();
            pump.Pump.Activate();
            var (adapter, grid) = Join(pump);
            adapter.InitGrid();
            foreach (var offered in grid.FullParameterSet.Where(x => x.Name == "Motor Frequency" || x.Name == "Status 1" || x.Name == "Application Name"))
            {
                offered.Selected = true;
            }

            adapter.AddParametersToView(grid);

            // The grid holds the picked parameters in ascending address order, each address
            // written as four hex digits.
            Assert.Equal(new[] { ("Application Name", "0x0010"), ("Status 1", "0x0060"), ("Motor Frequency", "0x0071") }, grid.ParameterSet.Select(x => (x.Name, x.Address)));
            // A picked parameter is removed from the offered set.
            Assert.DoesNotContain(grid.FullParameterSet, x => x.Name == "Motor Frequency");
            // Text registers as text; numbers raw, unscaled: the stand-in holds 24 in the status
            // register and 30720 as the frequency.
            Assert.True(Until.True(() => grid.ParameterSet.All(x => !string.IsNullOrEmpty(x.Value))));
            Assert.Equal(new[] { "nEXT P2", "24", "30720" }, grid.ParameterSet.Select(x => x.Value));
        }

        [Fact]
        public void AnAddressWithoutAProfileIsSkipped_AndTheParametersAfterItAreStillRead()
        {
            using var pump = new MonitoredPump();
            pump.Pump.Activate();
            var (adapter, grid) = Join(pump);
            // 0x0011 has no parameter profile. It comes first, so the test shows that reading
            // carries on past it.
            grid.ParameterSet.Add(new DisplayParameter { Name = "No Such Parameter", Address = "0x0011" });
            grid.ParameterSet.Add(new DisplayParameter { Name = "Motor Frequency", Address = "0x0071" });

            adapter.ReadParamValue(grid.ParameterSet);

            Assert.True(Until.True(() => grid.ParameterSet[1].Value == "30720"));
            // The skipped entry keeps its null value.
            Assert.Null(grid.ParameterSet[0].Value);
        }

        [Fact]
        public void WithoutAnActiveDevice_NothingIsRead()
        {
            using var pump = new MonitoredPump();
            var (adapter, grid) = Join(pump);
            grid.ParameterSet.Add(new DisplayParameter { Name = "Motor Frequency", Address = "0x0071" });

            // The pump is never activated here, so there is no device to read.
            adapter.ReadParamValue(grid.ParameterSet);

            // Assert.False checks that the value stays null for the whole 2000 wait.
            Assert.False(Until.True(() => grid.ParameterSet[0].Value != null, 2000));
        }
    }
}
