using System.IO;
using System.Linq;
using ConnectionManager;
using DeviceDataModel;
using Newtonsoft.Json.Linq;
using SystemLogger;
using Xunit;

namespace Tests.Connection
{
    /// <summary>
    /// How the Selronex gateway tells a pump from its replies: the type id, the second type id
    /// when the first does not match, and the bootloader id when the type id read answers
    /// exception 02.
    /// </summary>
    public class IdentificationTests
    {
        /// <summary>
        /// The stand-in's own data with the block at the given register replaced, or removed when
        /// text is null.
        /// </summary>
        private static string PumpDataWith(int register, string text)
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(PumpLine.RepositoryRoot, "stubs", "PumpSimulator", "pump.json")));
            var block = data["registers"].Single(b => (int)b["address"] == register);
            if (text == null)
            {
                block.Remove();
            }
            else
            {
                block["text"] = text;
            }
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToString());
            return file;
        }

        [Theory]
        [InlineData(16, "XXXX", "nEXT P2", false)]
        [InlineData(16, null, "nEXT P1", true)]
        public void ThePumpIsIdentifiedFromTheRegistersItAnswers(int register, string text, string name, bool inBootloader)
        {
            using var line = new PumpLine(dataFile: PumpDataWith(register, text));
            var logger = new SystemLogWrapper();
            var gateway = new SelronexPumpGateway(Configuration.Create(logger), ModbusStack.CreateController(), new PumpRequestHelper(), logger);
            var probe = new DeviceData(1, line.Port, 1, 0, null, null, "NONE", "NONE", "NONE", true);

            var pump = gateway.CanConnect(probe, 1, 1, 19200);

            Assert.NotNull(pump);
            Assert.Equal((name, inBootloader), (pump.Name, pump.InBootloader));
        }
    }
}
