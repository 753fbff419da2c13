/*
 * Checks the Modbus stack over a simulated pump line. Each test connects a controller from
 * ModbusStack at 19200 baud, 8N1, to slave address 1 and opens a transaction whose data and error
 * callbacks feed a BlockingCollection or a SemaphoreSlim. It then issues reads or writes and waits
 * up to Wait ms for a callback, since replies arrive on another thread. The tests cover register
 * round trips and the ExceededDeviceErrorCount event after three consecutive no-replies, including
 * reads whose transaction ended first. They also check that replies and slave exceptions break
 * that run, and that ModbusDriverWrapper echoes a file record write.
 */
using System.Collections.Concurrent;
using System.Threading;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusFramework;
using PumpDataInterfaces;
using SerialDeviceInterfaces;
using SystemLogger;
using Xunit;

namespace Tests.Comms
{
    public class ModbusFrameworkTests
    {
        /// <summary>
        /// Passed to StartTransaction and WriteData and expected back as the first member of the
        /// ExceededDeviceErrorCount pair.
        /// </summary>
        private const uint DeviceId = 7;
        private const ushort PumpAddress = 1;
        /// <summary>
        /// Upper bound in milliseconds for every callback wait, so a broken path fails the test
        /// instead of hanging it.
        /// </summary>
        private const int Wait = 5000;

        [Fact]
        public void ReadAndWriteThroughTransactions_GiveThePumpsValues()
        {
            using var line = new PumpLine();
            var controller = ModbusStack.CreateController();
            Assert.True(controller.Connect(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, PumpAddress));
            var received = new BlockingCollection<IPumpDataParameter>();
            var transaction = controller.StartTransaction(DeviceId, line.Port, TransactionPriority.Normal, received.Add);

            // Reads three registers from 0, which the pump on the line holds as 1, 2 and 3.
            controller.ReadData(PumpAddress, line.Port, transaction.TransactionId, 0, 3);
            Assert.True(received.TryTake(out var data, Wait));
            Assert.Equal(new ushort[] { 1, 2, 3 }, data.RawData);

            // WriteData takes the whole transaction while ReadData takes only its id; reading 200
            // back proves the write landed, and RawAddress shows the reply carries its start
            // register.
            controller.WriteData(DeviceId, PumpAddress, line.Port, 200, new ushort[] { 0x1234, 0xABCD }, transaction);
            controller.ReadData(PumpAddress, line.Port, transaction.TransactionId, 200, 2);
            Assert.True(received.TryTake(out data, Wait));
            Assert.Equal(new ushort[] { 0x1234, 0xABCD }, data.RawData);
            Assert.Equal(200, data.RawAddress);
            controller.Close();
        }

        [Fact]
        public void NoDeviceOnTheLine_EndsInTheErrorHandler_AndThirdNoReplyRaisesExceededDeviceErrorCount()
        {
            using var line = new PumpLine(withPump: false);
            var controller = ModbusStack.CreateController();
            Assert.True(controller.Connect(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, PumpAddress));
            // A 100 ms timeout with no retries turns each read into exactly one quick no-reply, so
            // three rounds count three failures.
            controller.SetReadTimeoutMs(line.Port, 100);
            controller.SetRetryAttempts(line.Port, 0);
            var exceeded = new BlockingCollection<(uint, uint)>();
            controller.ExceededDeviceErrorCount += (device, address) => exceeded.Add((device, address));
            var errors = new SemaphoreSlim(0);
            // Any data fails the test; the error callback releases the semaphore once per failed
            // read.
            var transaction = controller.StartTransaction(DeviceId, line.Port, TransactionPriority.Normal, data => Assert.Fail("no data expected"), () => errors.Release());

            for (int i = 0; i < 3; i++)
            {
                // Checked before each read, so the event must not fire after the first or second
                // no-reply.
                Assert.Empty(exceeded);
                controller.ReadData(PumpAddress, line.Port, transaction.TransactionId, 0, 1);
                Assert.True(errors.Wait(Wait));
            }
            // The third no-reply reaches the limit, and the event carries (7, 1).
            Assert.True(exceeded.TryTake(out var alert, Wait));
            Assert.Equal((DeviceId, (uint)PumpAddress), alert);
            controller.Close();
        }

        [Fact]
        public void NoRepliesForTransactionsEndedWhileTheirReadWasWaiting_StillRaiseExceededDeviceErrorCount()
        {
            using var line = new PumpLine(withPump: false);
            var controller = ModbusStack.CreateController();
            Assert.True(controller.Connect(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, PumpAddress));
            // With a 300 ms timeout, the transaction ends 150 ms into its read, and the 500 ms
            // pause lets the timeout expire (150 + 500 > 300) before the next round.
            controller.SetReadTimeoutMs(line.Port, 300);
            controller.SetRetryAttempts(line.Port, 0);
            var exceeded = new BlockingCollection<(uint, uint)>();
            controller.ExceededDeviceErrorCount += (device, address) => exceeded.Add((device, address));

            // The third no-reply in a row reaches the limit; each read times out after the end.
            for (int i = 0; i < 3; i++)
            {
                // A new transaction each round shows the count is kept across transactions for the
                // device and address.
                var transaction = controller.StartTransaction(DeviceId, line.Port, TransactionPriority.Normal, data => { }, () => { });
                controller.ReadData(PumpAddress, line.Port, transaction.TransactionId, 0, 1);
                Thread.Sleep(150);
                controller.EndTransaction(line.Port, transaction.TransactionId);
                Thread.Sleep(500);
            }
            Assert.True(exceeded.TryTake(out var alert, Wait));
            Assert.Equal((DeviceId, (uint)PumpAddress), alert);
            controller.Close();
        }

        [Fact]
        public void OnlyConsecutiveNoRepliesCount_AReplyOrASlaveExceptionDoesNot()
        {
            using var line = new PumpLine();
            var controller = ModbusStack.CreateController();
            Assert.True(controller.Connect(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, PumpAddress));
            controller.SetReadTimeoutMs(line.Port, 100);
            controller.SetRetryAttempts(line.Port, 0);
            var exceeded = 0;
            // Interlocked because the event may be raised on another thread.
            controller.ExceededDeviceErrorCount += (device, address) => Interlocked.Increment(ref exceeded);
            var replies = new SemaphoreSlim(0);
            // Both outcomes release the same semaphore, so Read waits for whichever comes.
            var transaction = controller.StartTransaction(DeviceId, line.Port, TransactionPriority.Normal, data => replies.Release(), () => replies.Release());
            void Read(ushort address, ushort register)
            {
                controller.ReadData(address, line.Port, transaction.TransactionId, register, 1);
                Assert.True(replies.Wait(Wait));
            }

            // The stand-in ignores slave address 9 (no reply) and answers exception 02 for register 9999.
            Read(9, 0);
            Read(9, 0);
            // A reply after two no-replies restarts the run, so the next two leave it at two.
            Read(PumpAddress, 0);
            Read(9, 0);
            Read(9, 0);
            // These exception replies follow two no-replies; if they counted, the first would make
            // three.
            Read(PumpAddress, 9999);
            Read(PumpAddress, 9999);
            Read(PumpAddress, 9999);
            // Gives a late event time to arrive before asserting that none fired.
            Thread.Sleep(200);
            Assert.Equal(0, exceeded);
            controller.Close();
        }

        [Fact]
        public void FileRecordWrittenThroughTheDriverWrapper_IsEchoedBack()
        {
            using var line = new PumpLine();
            var driver = ModbusStack.CreateDriver();
            // Here the driver is initialised directly rather than through a controller.
            Assert.True(driver.Init(new SerialComms.SerialDeviceInfo(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One), PumpAddress));
            var wrapper = new ModbusDriverWrapper(driver, new SystemLogWrapper());
            // Ties the wrapper to the device id and port before any request is sent.
            wrapper.DeviceChanged(DeviceId, line.Port);
            var written = new BlockingCollection<FileRecordEventArgs>();
            wrapper.WroteFileRecords += (sender, e) => written.Add(e);

            // File 4, record 17, four data bytes, which are two registers.
            wrapper.WriteFileRecord((byte)PumpAddress, 4, 17, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF });

            Assert.True(written.TryTake(out var reply, Wait));
            // Write File Record echo: slave 1, function 0x15, byte count 11 (7 header bytes plus 4
            // data), reference type 6, file 4 and record 17 as big-endian words, a length of 2
            // registers, then the data.
            Assert.Equal(new byte[] { 1, 0x15, 11, 6, 0, 4, 0, 17, 0, 2, 0xDE, 0xAD, 0xBE, 0xEF }, reply.Values);
            driver.Close();
        }
    }
}
