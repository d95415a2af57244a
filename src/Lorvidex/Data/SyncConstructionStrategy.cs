using System;
using System.Threading;
using System.Windows.Threading;
using Lorvidex.Commands;

namespace Lorvidex.Data
{
    /// <summary>
    /// Runs every delegate and callback at once on the calling thread. Dispatcher, priority and
    /// timeout are ignored, and nothing is queued.
    /// </summary>
    public class SyncConstructionStrategy : IConstructionStrategy
    {
        #region BeginInvoke
        /// <summary>
        /// Runs a specified delegate at the specified priority on the thread the Dispatcher 
        /// is associated with. This method returns immediately.
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="priority">DispatcherPriority</param>
        /// <param name="method">Delegate</param>
        /// <returns>Ein DispatcherOperation-Objekt, welches die Verarbeitung der Delegaten repräsentiert.</returns>

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method)
        {
            // Returns null rather than a DispatcherOperation, so callers must not rely on the
            // result. DynamicInvoke wraps exceptions thrown by the delegate in
            // TargetInvocationException.
            method.DynamicInvoke();
            return null;
        }

        /// <summary>
        /// Runs the specified delegate at the specified priority on the thread the Dispatcher 
        /// is associated with. 
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="priority">DispatcherPriority.</param>
        /// <param name="method">Delegate.</param>
        /// <param name="arg">Parameter that is passed to the method.</param>

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method, object arg)
        {
            method.DynamicInvoke(arg);
            return null;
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

        public DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Delegate method, 
                                                object arg, params object[] args)
        {
            // arg and args are flattened into one array so the delegate receives them as separate
            // parameters.
            method.DynamicInvoke(this.CombineParameters(arg, args));
            return null;
        }
        #endregion

        #region Invoke
        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority, System.Delegate method)
        {
            // The delegate's return value is not passed on, so Invoke always returns null here.
            method.DynamicInvoke();
            return null;
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            TimeSpan timeout, Delegate method)
        {
            method.DynamicInvoke();
            return null;
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            System.Delegate method, object arg, params object[] args)
        {
            method.DynamicInvoke(this.CombineParameters(arg, args));
            return null;
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            TimeSpan timeout, Delegate method, object arg)
        {
            method.DynamicInvoke(arg);
            return null;
        }

        public object Invoke(Dispatcher dispatcher, DispatcherPriority priority,
            TimeSpan timeout, Delegate method, object arg, params object[] args)
        {
            method.DynamicInvoke(this.CombineParameters(arg, args));
            return null;
        }
        #endregion

        #region QueueUserWorkItem
        /// <summary>
        /// Queues a method for execution. The method executes when a thread 
        /// pool thread becomes available.
        /// </summary>
        /// <param name="callBack">The WaitCallback representing the method to execute.</param>
        public bool QueueUserWorkItem(WaitCallback callBack)
        {
            // The callback is called directly, so its exception reaches the caller instead of a
            // pool thread. The result is always true.
            callBack(null);
            return true;
        }
        
        /// <summary>
        /// Queues a method for execution, and specifies an object containing data to be 
        /// used by the method. The method executes when a thread pool thread becomes available.
        /// </summary>
        /// <param name="callBack">The WaitCallback representing the method to execute.</param>
        /// <param name="state">An object containing data to be used by the method.</param>
        public bool QueueUserWorkItem(WaitCallback callBack, object state)
        {
            callBack(state);
            return true;
        }
        #endregion

        /// <summary>
        /// Activates the viewmodel.
        /// </summary>
        /// <param name="item">The viewmodel.</param>
        public void DoConstruction(ViewModel item)
        {
            // Unlike in AsyncConstructionStrategy, activation and deactivation happen here
            // immediately.
            item.Activate();
        }

        /// <summary>
        /// Deactivates the viewmodel.
        /// </summary>
        /// <param name="item">The viewmodel.</param>
        public void DoTerminating(ViewModel item)
        {
            item.Deactivate();
        }

        /// <summary>
        /// Builds one argument array: arg followed by args, e.g. 1 and {2, 3} give {1, 2, 3}. With
        /// args null the result is {arg, null}, which has two elements.
        /// </summary>
        private object[] CombineParameters(object arg, object[] args)
        {
            object[] result = new object[1 + (args == null ? 1 : args.Length)];

            result[0] = arg;
            if (args != null)
            {
                Array.Copy(args, 0, result, 1, args.Length);
                return result;
            }

            result[1] = null;
            return result;
        }
    }
}
