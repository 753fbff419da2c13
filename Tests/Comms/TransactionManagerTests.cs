/*
 * Checks the ordering rules of TransactionManager. It covers which registered transaction becomes
 * active, the order in which ExtractNextTransactionRequest hands out queued read requests, and
 * when another transaction's requests preempt the active one's. It also covers EndTransaction
 * discarding pending requests. Every test builds transactions with Register and requests with
 * Queue against the same manager field.
 */
using ModbusDeviceInterfaces;
using ModbusFramework.Messages;
using ModbusFramework.Transactions;
using Xunit;

namespace Tests.Comms
{
    public class TransactionManagerTests
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test starts with an empty manager.
        /// </summary>
        private readonly TransactionManager _manager = new TransactionManager();

        private ModbusTransaction Register(TransactionPriority priority)
        {
            // All transactions use device 1; only priority and registration order vary.
            var transaction = new ModbusTransaction(1, priority);
            _manager.RegisterTransaction(transaction);
            return transaction;
        }

        private ModbusReadRequest Queue(ITransaction transaction)
        {
            // A fixed one-register read; tests compare requests by identity with Assert.Same, so
            // the contents do not matter.
            var request = new ModbusReadRequest(transaction.TransactionId, ModbusMessageType.ReadInputRegisters, "A", 0, 1, 1);
            Assert.True(_manager.AddOperationToTransaction(request));
            return request;
        }

        [Fact]
        public void AHighTransactionIsActiveAndServedBeforeAnEarlierStandardOne()
        {
            var standard = Register(TransactionPriority.Standard);
            var high = Register(TransactionPriority.High);
            // A High transaction registered after a Standard one becomes active at once.
            Assert.Equal(high.TransactionId, _manager.ActiveTransactionId);

            var highFirst = Queue(high);
            var highSecond = Queue(high);
            var standardRequest = Queue(standard);

            Assert.Same(highFirst, _manager.ExtractNextTransactionRequest());
            Assert.Same(highSecond, _manager.ExtractNextTransactionRequest());
            Assert.Same(standardRequest, _manager.ExtractNextTransactionRequest());
            // Null once no queued request remains.
            Assert.Null(_manager.ExtractNextTransactionRequest());
        }

        [Fact]
        public void TransactionsOfOnePriorityWaitingBehindTheActiveOneAreServedInTheirOrder()
        {
            var active = Register(TransactionPriority.High);
            var activeRequest = Queue(active);
            // Same-priority transactions behind the active one are served in registration order
            // after it drains.
            var firstRequest = Queue(Register(TransactionPriority.High));
            var secondRequest = Queue(Register(TransactionPriority.High));

            Assert.Same(activeRequest, _manager.ExtractNextTransactionRequest());
            Assert.Same(firstRequest, _manager.ExtractNextTransactionRequest());
            Assert.Same(secondRequest, _manager.ExtractNextTransactionRequest());
        }

        [Theory]
        [InlineData(TransactionPriority.Background, TransactionPriority.Normal, true)]
        [InlineData(TransactionPriority.Normal, TransactionPriority.Low, false)]
        public void QueuedOperationsOfAnotherTransactionPreemptTheActiveOneOnlyWhenOfHigherPriority(
            TransactionPriority activePriority, TransactionPriority otherPriority, bool preempts)
        {
            var active = Register(activePriority);
            var activeFirst = Queue(active);
            Queue(active);
            var other = Register(otherPriority);
            var otherFirst = Queue(other);
            Queue(other);

            Assert.Same(preempts ? otherFirst : activeFirst, _manager.ExtractNextTransactionRequest());
        }

        [Fact]
        public void EndingATransactionDropsItsPendingOperations()
        {
            var first = Register(TransactionPriority.Normal);
            Queue(first);
            var second = Register(TransactionPriority.Normal);
            var secondRequest = Queue(second);

            // Ending the first transaction drops its queued request, leaving only the second's.
            _manager.EndTransaction(first.TransactionId);

            Assert.Same(secondRequest, _manager.ExtractNextTransactionRequest());
            Assert.Null(_manager.ExtractNextTransactionRequest());
        }
    }
}
