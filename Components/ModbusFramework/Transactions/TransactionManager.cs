using Common;
using ModbusDeviceInterfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ModbusFramework.Transactions
{
    /// <summary>
    /// Modbus Transactions are implemented strictly First In First Out. They are prioritised as follows:
    /// Transactions are handled according to the their priority order (High is extracted from the top of the queue before Standard.)
    /// There exist a High Priority queue and a Standard queue.
    /// 
    /// When High priority transactions are created they subsume the current transaction. High Priority transactions can themselves be preempted at set intervals to allow pending Active transactions to run.
    /// On preemption the next transaction is eligible for operation without waiting for the current active transactions pending request queue to empty.
    /// 
    /// (i.e. upon preemption the pending transaction queue is no longer guaranteed to empty first. This allows us to keep response rates low on active devices where once their requests have been
    /// promoted they are not competing with the pending Standard Transactions until they have their turn in the sun)
    /// </summary>
    public class TransactionManager : ITransactionManager
    {
        private object _lock = new object();
        private ulong
            _totalTransactionsProcessed; //Not used yet, but may prove to be useful later on for elevating Transactions which havent been serviced

        /// <summary>
        /// Standard and VeryHigh transactions both go in this queue, because only High is placed in
        /// the high-priority queue.
        /// </summary>
        private LinkedList<ITransaction>
            _standardTransactionQueue; //Active list for Standard Priority Transactions

        private LinkedList<ITransaction>
            _highPriorityTransactionQueue; //Active list for High Priority Transactions                                                   

        /// <summary>
        /// A flat list across all transactions, in arrival order. It is used to pick which
        /// transaction to promote next and has to be kept in step with _requestsCollection.
        /// </summary>
        private List<ITransactionOperation>
            _pendingOperationsQueue; //List of operations waiting to be added to a Modbus TransactionRequestCollection

        private readonly IDictionary<ulong, ITransaction>
            _transactionsCollection; //Collectiom of transactions in either of the above queues

        /// <summary>
        /// One buffer per transaction ID, created when that transaction gets its first operation.
        /// </summary>
        private readonly IDictionary<ulong, BlockingMessageBuffer<ITransactionOperation>>
            _requestsCollection; //Modbus Transaction Request collection.

        private ITransaction _activeTransaction;
        private const int DEFAULT_NORMAL_PRIORITY_PREEMPT_INTERVAL = 500;
        private const int DEFAULT_HIGH_PRIORITY_PREEMPT_INTERVAL = 7000; // 7 seconds

        private const int DEFAULT_VERY_HIGH_PRIORITY_PREEMPT_INTERVAL = 60000;

        private const int DEFAULT_RECEIVE_BUFFER_SIZE = 1500000;
        private const ushort PRE_FILL_PERCENTAGE_FOR_MESSAGE_QUEUE = 2;
        private const int DEFAULT_MESSAGE_READ_WAIT_MSS = 3000;

        private DateTime
            _timeOfEarliestPendingRequest =
                DateTime.Now;

        private DateTime _timeOfLastActiveTransactionUpdate = DateTime.Now;



        /// <summary>
        /// Default CTOR. Uses the default values for preemption time
        /// </summary>
        public TransactionManager(int normalPriorityPreemptIntervalMs = DEFAULT_NORMAL_PRIORITY_PREEMPT_INTERVAL,
            int highPriorityPreemptIntervalMs = DEFAULT_HIGH_PRIORITY_PREEMPT_INTERVAL,
            int veryHighPriorityPreemptIntervalMs = DEFAULT_VERY_HIGH_PRIORITY_PREEMPT_INTERVAL)
        {
            NormalPriorityPreemptIntervalMs = normalPriorityPreemptIntervalMs;
            HighPriorityPreemptIntervalMs = highPriorityPreemptIntervalMs;
            VeryHighPriorityPreemptIntervalMs = veryHighPriorityPreemptIntervalMs;

            _transactionsCollection = new ConcurrentDictionary<ulong, ITransaction>();
            _requestsCollection = new ConcurrentDictionary<ulong, BlockingMessageBuffer<ITransactionOperation>>();

            _standardTransactionQueue = new LinkedList<ITransaction>();
            _highPriorityTransactionQueue = new LinkedList<ITransaction>();
            _pendingOperationsQueue = new List<ITransactionOperation>();
        }

        /// <summary>
        /// Registers a new Transaction with the Transaction Manager
        /// </summary>
        /// <param name="transaction"></param>
        public void RegisterTransaction(ITransaction transaction)
        {
            lock (_lock) //Mutex
            {
                //If its not already here
                if (!_transactionsCollection.ContainsKey(transaction.TransactionId))
                {
                    //Schedule the transaction in the server transaction list
                    _transactionsCollection.Add(transaction.TransactionId, transaction);

                    //Apply it to the appropriate Priority queue. This will inevitably change the result of ExtractNextTransactionRequest
                    if (TransactionPriority.High == transaction.Priority)
                    {
                        _highPriorityTransactionQueue.AddLast(transaction);
                    }
                    else
                    {
                        _standardTransactionQueue.AddLast(transaction);
                    }

                    //Evaluate everything
                    DetermineActiveTransaction();
                }
            }
        }

        /// <summary>
        /// Endts a transaction and removes it from the transaction management queues. Also clears out pending Requests.
        /// </summary>
        /// <param name="transactionId">Id of the transaction to end</param>
        public void EndTransaction(ulong transactionId)
        {
            lock (_lock)
            {
                //Remove the transaction from the generic list                
                if (_transactionsCollection.ContainsKey(transactionId))
                {
                    _transactionsCollection.Remove(transactionId);
                }

                //Remove any pending operations from this transaction
                for (var i = _pendingOperationsQueue.Count - 1; i >= 0; i--)
                {
                    if (transactionId == _pendingOperationsQueue[i].TransactionId)
                    {
                        _pendingOperationsQueue.RemoveAt(i);
                    }
                }

                EraseTransactionRequests(transactionId);

                // Incremented even when the ID was unknown.
                _totalTransactionsProcessed += 1;

                //Reevaluate the next step

                if (transactionId == ActiveTransactionId)
                {
                    DetermineActiveTransaction();
                }
            }
        }

        /// <summary>
        /// Erases any pending transaction requests in the active transaction for a transaction with transactionId
        /// </summary>
        /// <param name="transactionId"></param>
        private void EraseTransactionRequests(ulong transactionId)
        {
            lock (_lock)
            {
                //Prune all outstanding requests
                if (_requestsCollection.ContainsKey(transactionId))
                {
                    _requestsCollection.Remove(transactionId);
                }

                var transactionToRemove = FindTransaction(transactionId, _highPriorityTransactionQueue);

                if (transactionToRemove == null)
                {
                    transactionToRemove = FindTransaction(transactionId, _standardTransactionQueue);

                    if (transactionToRemove != null)
                    {
                        _standardTransactionQueue.Remove(transactionToRemove);
                    }
                }
                else
                {
                    _highPriorityTransactionQueue.Remove(transactionToRemove);
                }
            }
        }

        private ITransaction FindTransaction(ulong transactionId, ICollection<ITransaction> transactionQueue)
        {
            ITransaction result = null;

            foreach (ITransaction transaction in transactionQueue)
            {
                if (transactionId == transaction.TransactionId)
                {
                    result = transaction;
                    break;
                }
            }
            
            return result;
        }

        public ITransaction ActiveTransaction
        {
            get
            {
                lock (_lock)
                {
                    // Lazily picks the head of a queue when nothing is active but transactions
                    // still exist.
                    if (_activeTransaction == null && DoTransactionsExist())
                    {
                        DetermineActiveTransaction();
                    }
                }
                return _activeTransaction;
            }
            private set
            {
                lock (_lock)
                {
                    // Assigning null does not clear the active transaction; it reselects the head
                    // of the high queue, or else the standard queue.
                    if (value == null)
                    {
                        DetermineActiveTransaction();
                    }
                    else
                    {
                        _activeTransaction = value;
                    }
                }
            }
        }

        private void DetermineActiveTransaction()
        {
            lock (_lock)
            {
                if (_highPriorityTransactionQueue.Count > 0)
                {
                    _activeTransaction = _highPriorityTransactionQueue.First.Value;
                }
                else if (_standardTransactionQueue.Count > 0)
                {
                    _activeTransaction = _standardTransactionQueue.First.Value;
                }
                else
                {
                    _activeTransaction = null;
                }
            }
        }

        public ulong ActiveTransactionId
        {
            get
            {
                // 0 means no active transaction; real IDs start at 1.
                ulong result = 0;
                if (ActiveTransaction != null)
                {
                    result = ActiveTransaction.TransactionId;
                }
                return result;
            }
        }

        public ITransactionOperation ExtractNextTransactionRequest()
        {
            ITransactionOperation result = null;
            lock (_lock)
            {
                // EvaluateTransactionOrder runs before extraction so that preemption can switch
                // the active transaction before it is read.
                if (DoTransactionsExist() && _pendingOperationsQueue.Count > 0)
                {
                    //This only needs to be evaluated here- the pending operation list neednt be compromised until these functions are called
                    EvaluateTransactionOrder();

                    if (_requestsCollection.ContainsKey(ActiveTransactionId) && 
                        _requestsCollection[ActiveTransactionId].ExtractNextItem(ref result) && 
                        result != null &&
                        _pendingOperationsQueue.Contains(result))
                    {
                        _pendingOperationsQueue.Remove(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Number of Standard Priority Transactions in the Queue
        /// </summary>
        /// <returns>Int it does what it says on the tin.</returns>
        public int NumberOfStandardTransactions()
        {
            return _standardTransactionQueue.Count;
        }

        /// <summary>
        /// Number of High Priority Transactions in the Queue
        /// </summary>
        /// <returns>Int it does what it says on the tin.</returns>
        public int NumberOfHighPriorityTransactions()
        {
            return _highPriorityTransactionQueue.Count;
        }

        private bool DoTransactionsExist()
        {
            return NumberOfStandardTransactions() > 0 || NumberOfHighPriorityTransactions() > 0;
        }

        /// <summary>
        /// Adds a request to an active transaction, if one exists. 
        /// </summary>
        /// <param name="request">Modbus Transaction Operation</param>
        /// <returns>bool Whether or not the Operation was succesfully appended to the active Transaction</returns>
        public bool AddOperationToTransaction(ITransactionOperation request)
        {
            // result holds "failed", and the method returns its negation. An unknown transaction,
            // a full buffer or any exception all return false.
            var result = false;
            try
            {
                lock (_lock)
                {
                    if (_transactionsCollection.ContainsKey(request.TransactionId))
                    {
                        var transaction = _transactionsCollection[request.TransactionId];

                        // Only an operation for the active transaction resets the preemption
                        // timer. An operation for another transaction may preempt the active one
                        // instead.
                        if (request.TransactionId == ActiveTransactionId)
                        {
                            _timeOfLastActiveTransactionUpdate = request.TimeStamp;
                        }
                        else
                        {
                            PreemptLowerPriorityTransaction(transaction.Priority);
                        }

                        var requestQueued = false;
                        if (_requestsCollection.ContainsKey(request.TransactionId))
                        {
                            requestQueued = _requestsCollection[request.TransactionId].TryAddingNewItem(request);
                        }
                        else
                        {
                            var newRequest = new BlockingMessageBuffer<ITransactionOperation>(
                                DEFAULT_RECEIVE_BUFFER_SIZE,
                                PRE_FILL_PERCENTAGE_FOR_MESSAGE_QUEUE,
                                DEFAULT_MESSAGE_READ_WAIT_MSS);
                            requestQueued = newRequest.TryAddingNewItem(request);
                            _requestsCollection.Add(request.TransactionId, newRequest);
                        }

                        if (requestQueued)
                        {
                            _pendingOperationsQueue.Add(request);
                            // Evaluating now lets the new operation promote its transaction
                            // straight away if the active one has nothing queued.
                            EvaluateTransactionOrder();
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                result = true;
            }

            return !result;
        }

        /// <summary>
        /// Preempts a Transaction in favour of a Higher Priority transaction if it has a higher priority
        /// </summary>
        /// <param name="transactionPriority"></param>
        private void PreemptLowerPriorityTransaction(TransactionPriority transactionPriority)
        {
            // Uses the enum's integer values, so a higher value must mean a higher priority.
            // ActiveTransaction must not be null here.
            if ((int)transactionPriority > (int)ActiveTransaction.Priority)
            {
                PreemptActiveTransaction();
            }
        }

        /// <summary>
        /// Interval between preemption checks for Normal Priority transactions.
        /// </summary>
        private int NormalPriorityPreemptIntervalMs { get; set; }
        
        /// <summary>
        /// Interval between preemption checks for High Priority transactions.
        /// </summary>
        private int HighPriorityPreemptIntervalMs { get; set; }

        /// <summary>
        /// Interval between preemption checks for Very High Priority transactions.
        /// </summary>
        private int VeryHighPriorityPreemptIntervalMs { get; set; }

        /// <summary>
        /// This function is used after every RTA operation is performed.
        /// It will evaluate whether or not the first entry in the RTA requests queue is different from that which is yet to be queued up.
        /// If the active Transaction has no pending operations and there exists a Transaction Queue member with pending operations then promote it.
        /// </summary>
        private void EvaluateTransactionOrder()
        {
            lock (_lock)
            {
                //Initialise this to the default timeout for Standard Transactions. This will also be the case for The First transaction to the system

                var timeOut = 0;
                var activeTransaction = ActiveTransaction;
                // Each priority level has its own time slice. With the defaults, a Standard
                // transaction holds the channel for at most 500 ms without an update before
                // another transaction can be promoted.
                switch (activeTransaction.Priority)
                {
                    case TransactionPriority.VeryHigh:
                        timeOut = VeryHighPriorityPreemptIntervalMs;
                        break;

                    case TransactionPriority.High:
                        timeOut = HighPriorityPreemptIntervalMs;
                        break;

                    case TransactionPriority.Standard:
                    default:
                        timeOut = NormalPriorityPreemptIntervalMs;
                        break;
                }

                var noPendingOps = true;
                if (_requestsCollection.ContainsKey(ActiveTransactionId) && _requestsCollection[ActiveTransactionId].Any())
                {
                    noPendingOps = false; // pending ops so don't change the transaction target
                }


                // This counts from the last operation added to the active transaction, not from
                // when the active transaction started.
                var timeForPendingRequest = DateTime.Now - _timeOfLastActiveTransactionUpdate; 

                //If its no above the default wait time for a transaction. Promote another transaction
                if (noPendingOps || timeForPendingRequest.TotalMilliseconds > timeOut)
                {
                    PreemptActiveTransaction();
                }
            }
        }


        /// <summary>
        /// Finds the next transaction in the TransactionsCollection with at least one Transaction Operation in the TransactionRequestCollection
        /// </summary>
        /// <param name="transactionCandidateId">Found TransactionId</param>
        /// <returns>bool- Whether or not a suitable transactionCandidateId was found.</returns>
        private bool FindIdOfNextTransactionToPromote(out ulong transactionCandidateId)
        {
            transactionCandidateId = 0;
            var result = false;
            if (_transactionsCollection.Count > 0)
            {
                var standardIsPresent = false;
                var highIsPresent = false;
                
                foreach (var pendingOperation in _pendingOperationsQueue)
                {
                    // Scans pending operations in arrival order. The first VeryHigh one wins at
                    // once; otherwise the first High wins, then the first Standard; failing those,
                    // the last pending ID seen.
                    if (pendingOperation.TransactionId != ActiveTransactionId)
                    {
                        // no ones in the queue so accept the first entry in the pending ops queue
                        if (!highIsPresent && !standardIsPresent)
                        {
                            transactionCandidateId = pendingOperation.TransactionId;
                        }
                        result = true;
                        
                        var transProirity = _transactionsCollection[pendingOperation.TransactionId].Priority;
                        if (transProirity == TransactionPriority.VeryHigh) // a very high prioritiy transactions always goes to the top
                        {
                            transactionCandidateId = pendingOperation.TransactionId;
                            result = true;
                            break;
                        }

                        if (transProirity == TransactionPriority.High)
                        {
                            if(highIsPresent == false)
                            {
                                transactionCandidateId = pendingOperation.TransactionId;
                                result = true;
                                highIsPresent = true;
                            }
                        }
                        else if (transProirity == TransactionPriority.Standard)
                        {
                            if (standardIsPresent == false && highIsPresent == false)
                            {
                                transactionCandidateId = pendingOperation.TransactionId;
                                result = true;
                                standardIsPresent = true;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Preempts the current Active transaction by placing the next transaction in the appropriate Queue at its front. Also adjusts the Active Queue Pointer to point at
        /// the next highest priority transaction.
        /// </summary>
        public void PreemptActiveTransaction()
        {
            lock (_lock)
            {
                if (_pendingOperationsQueue.Count > 0)
                {
                    ulong transactionCandidateId = 0;

                    if (FindIdOfNextTransactionToPromote(out transactionCandidateId))
                    {
                        // If we have something to promote and its different from the active transaction
                        if (transactionCandidateId != ActiveTransactionId)
                        {
                            var transactionCandidate = FindTransaction(transactionCandidateId);

                            if (transactionCandidate != null)
                            {
                                ElevateTransaction(transactionCandidate);
                            }
                        }
                    }
                }
            }
        }

        public ITransaction FindTransaction(ulong transactionId)
        {
            // The high-priority queue is searched first; a transaction sits in only one queue, so
            // the order only saves time.
            ITransaction result = FindHighPriorityTransaction(transactionId);
            if(result == null)
            {
                result = FindStandardTransaction(transactionId);
            }

            return result;
        }

        private ITransaction FindStandardTransaction(ulong transactionId)
        {
            ITransaction transaction = null;
            lock (_lock)
            {
                transaction = FindTransaction(transactionId, _standardTransactionQueue);
            }

            return transaction;
        }

        private ITransaction FindHighPriorityTransaction(ulong transactionId)
        {
            ITransaction transaction = null;
            lock (_lock)
            {
                transaction = FindTransaction(transactionId, _highPriorityTransactionQueue);
            }

            return transaction;
        }

        /// <summary>
        /// This function pushes a transaction, regardless of the number of pending requests it is to be promoted to the top of its corresponding queue.
        /// Doing so makes it next in line to have its request promoted into the RTA queue. TransactionRequestCollection
        /// </summary>
        /// <param name="transaction"></param>
        public void ElevateTransaction(ITransaction transaction)
        {
            lock (_lock)
            {
                //Adjust the queues
                if (transaction.Priority == TransactionPriority.High)
                {
                    _highPriorityTransactionQueue.Remove(transaction);
                    _highPriorityTransactionQueue.AddFirst(transaction);
                }
                else
                {
                    _standardTransactionQueue.Remove(transaction);
                    _standardTransactionQueue.AddFirst(transaction);
                }

                //Set the pointer
                ActiveTransaction = transaction;
            }
        }

        public void Close()
        {
            // Clears every queue but leaves _activeTransaction set.
            lock (_lock)
            {
                _standardTransactionQueue.Clear();
                _highPriorityTransactionQueue.Clear();
                _pendingOperationsQueue.Clear();
                _transactionsCollection.Clear();
                _requestsCollection.Clear();
            }
        }
    }
}
