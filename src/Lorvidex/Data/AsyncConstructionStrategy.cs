using System.Threading;
using System.Windows.Threading;
using Lorvidex.Commands;

namespace Lorvidex.Data
{
    /// <summary>
    /// Hands work to the real Dispatcher and thread pool. SyncConstructionStrategy has the same
    /// members but runs everything at once on the calling thread.
    /// </summary>
    public class AsyncConstructionStrategy : IConstructionStrategy
    {
        /// <summary>
        /// Runs a specified delegate at the specified priority on the thread the Dispatcher 
        /// is associated with. This method returns immediately.
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="priority">DispatcherPriority</param>
        /// <param name="method">Delegate</param>
        /// <returns>Ein DispatcherOperation-Objekt, welches die Verarbeitung der Delegaten repräsentiert.</returns>

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, System.Delegate method)
        {
            // Returns before the delegate runs. The delegate executes later on the dispatcher's
            // thread, in priority order.
            return dispatcher.BeginInvoke(priority, method);
        }

        /// <summary>
        /// Runs the specified delegate at the specified priority on the thread the Dispatcher 
        /// is associated with. 
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="priority">DispatcherPriority.</param>
        /// <param name="method">Delegate.</param>
        /// <param name="arg">Parameter that is passed to the method.</param>

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, System.Delegate method, object arg)
        {
            return dispatcher.BeginInvoke(priority, method, arg);
        }

        /// <summary>
        /// Runs the specified delegate at the specified priority on the thread the Dispatcher 
        /// is associated with. 
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="priority">DispatcherPriority.</param>
        /// <param name="method">Delegate.</param>
        /// <param name="arg">Parameter that is passed to the method.</param>
        /// <param name="args">Parameters that is passed to the methods.</param>
        /// <returns>Ein DispatcherOperation-Objekt, welches die Verarbeitung der Delegaten repräsentiert.</returns>

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, System.Delegate method, object arg, params object[] args)
        {
            return dispatcher.BeginInvoke(priority, method, arg, args);
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.Delegate method)
        {
            // Blocks until the delegate has run on the dispatcher's thread, then returns its
            // result.
            return dispatcher.Invoke(priority, method);
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.TimeSpan timeout, System.Delegate method)
        {
            return dispatcher.Invoke(priority, timeout, method);
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.Delegate method, object arg, params object[] args)
        {
            return dispatcher.Invoke(priority, method, arg, args);
        }
        
        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.TimeSpan timeout, System.Delegate method, object arg)
        {
            return dispatcher.Invoke(priority, timeout, method, arg);
        }
        
        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.TimeSpan timeout, System.Delegate method, object arg, params object[] args)
        {
            return dispatcher.Invoke(priority, timeout, method, arg, args);
        }

        /// <summary>
        /// Queues a method for execution. The method executes when a thread 
        /// pool thread becomes available.
        /// </summary>
        /// <param name="callBack">The WaitCallback representing the method to execute.</param>
        public bool QueueUserWorkItem(WaitCallback callBack)
        {
            // The callback runs on a pool thread, not the UI thread. UI objects must be reached
            // through a Dispatcher from inside it.
            return ThreadPool.QueueUserWorkItem(callBack);
        }
        
        /// <summary>
        /// Queues a method for execution, and specifies an object containing data to be 
        /// used by the method. The method executes when a thread pool thread becomes available.
        /// </summary>
        /// <param name="callBack">The WaitCallback representing the method to execute.</param>
        /// <param name="state">An object containing data to be used by the method.</param>
        public bool QueueUserWorkItem(WaitCallback callBack, object state)
        {
            return ThreadPool.QueueUserWorkItem(callBack, state);
        }
        
        /// <summary>
        /// This method actually does nothing.
        /// </summary>
        /// <param name="item">The viewmodel.</param>
        public void DoConstruction(ViewModel item)
        {
            // do nothing
        }

        /// <summary>
        /// This method actually does nothing.
        /// </summary>
        /// <param name="item">The viewmodel.</param>
        public void DoTerminating(ViewModel item)
        {
            // do nothing
        }
    }
}
