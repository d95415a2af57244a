/*
 * Contract for running work on a WPF Dispatcher, with the dispatcher passed in, or on the thread
 * pool. Its overloads are shaped like Dispatcher.BeginInvoke, Dispatcher.Invoke and
 * ThreadPool.QueueUserWorkItem. It also declares hooks that set up and tear down a ViewModel.
 */
using System;
using System.Windows.Threading;
using System.Threading;

namespace Lorvidex.Data
{
    public interface IConstructionStrategy
    {
        /// <summary>
        /// BeginInvoke overloads return a DispatcherOperation, while Invoke overloads return an
        /// object. Some Invoke overloads take a timeout.
        /// </summary>
        DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method);
        DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method, object arg);
        DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method, object arg, params object[] args);
        object Invoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method);
        object Invoke(Dispatcher dispatcher, DispatcherPriority priority, TimeSpan timeout, Delegate method);
        object Invoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method, object arg, params object[] args);
        object Invoke(Dispatcher dispatcher, DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg);
        object Invoke(Dispatcher dispatcher, DispatcherPriority priority, TimeSpan timeout, Delegate method, object arg, params object[] args);
        bool QueueUserWorkItem(WaitCallback callBack);
        bool QueueUserWorkItem(WaitCallback callBack, object state);

        /// <summary>
        /// DoConstruction takes the ViewModel to build up, and DoTerminating takes the one to tear
        /// down.
        /// </summary>
        void DoConstruction(ViewModel item);
        void DoTerminating(ViewModel item);

    }
}
