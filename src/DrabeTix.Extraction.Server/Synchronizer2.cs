/*
 * Runs delegates on one dedicated thread, the one that calls Run, on behalf of callers on other
 * threads. Invoke and BeginInvoke wrap each delegate in a WorkItem, queue it under a lock and
 * signal an auto-reset event. Run wakes on that event and drains the queue, executing each item.
 * Each item's own event releases EndInvoke, which returns the result or throws the stored
 * exception. Exit releases pending waiters and queues a null sentinel that ends Run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Security.Permissions;

namespace DrabeTix.Extraction.Server
{
    /// <summary>
    /// Implements the <see cref="System.ComponentModel.ISynchronizeInvoke"/> interface in a class.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlThread = true)]
    public class Synchronizer2 : ISynchronizeInvoke
    {
        /// <summary>
        /// Th object that contains all information of the method to be invoked
        /// </summary>
        [Serializable]
        private class WorkItem : IAsyncResult
        {
            private object[] args;
            private object asyncState;
            private bool completed;
            private Delegate method;
            /// <summary>
            /// Signalled in CallBack's finally block, or by Exit for items that never ran;
            /// EndInvoke waits on it.
            /// </summary>
            private ManualResetEvent syncEvent;

            private object methodReturnedValue;
            /// <summary>
            /// True for Invoke and false for BeginInvoke; it decides whether a delegate's exception
            /// is also passed on to the pump.
            /// </summary>
            private bool synchronousInvoke;


            private Exception exception;
            public Exception Exception { get { return exception; } }

            internal WorkItem(object AsyncState, Delegate method, object[] args, bool synchronousInvoke)
            {
                this.asyncState = AsyncState;
                this.method = method;
                this.args = args;
                syncEvent = new ManualResetEvent(false);
                Completed = false;
                this.synchronousInvoke = synchronousInvoke;
            }
            object IAsyncResult.AsyncState { get { return asyncState; } }
            WaitHandle IAsyncResult.AsyncWaitHandle { get { return syncEvent; } }
            /// <summary>
            /// Always false, because even Invoke runs the delegate on the pump thread.
            /// </summary>
            bool IAsyncResult.CompletedSynchronously { get { return false; } }
            bool IAsyncResult.IsCompleted { get { return Completed; } }

            private bool Completed
            {
                // Locked on the item itself, so IsCompleted reads a consistent value from other
                // threads.
                get { lock (this) { return completed; } }
                set { lock (this) { completed = value; } }
            }
            internal void CallBack()
            {
                try
                {
                    try
                    {
                        // DynamicInvoke wraps an exception thrown by the delegate in a
                        // TargetInvocationException, so InnerException below is the original
                        // error.
                        MethodReturnedValue = method.DynamicInvoke(args);
                    }
                    catch (Exception ex)
                    {
                        exception = ex.InnerException;
                        // For Invoke the error is also rethrown to Run, which raises
                        // ThreadException; the stored copy is still thrown to the caller by
                        // EndInvoke.
                        if (synchronousInvoke)
                            throw;
                    }
                }
                finally
                {
                    // The finally block guarantees that waiting callers are released even when the
                    // delegate throws.
                    syncEvent.Set();
                    Completed = true;
                }
            }
            internal object MethodReturnedValue
            {
                get { lock (this) { return methodReturnedValue; } }
                set { lock (this) { methodReturnedValue = value; } }
            }
        }

        /// <summary>
        /// The constructing thread. InvokeRequired compares against it, so Run is expected to be
        /// called on that same thread.
        /// </summary>
        private Thread thread = null;
        /// <summary>
        /// Shared with callers on other threads; every access happens under a lock on the queue.
        /// </summary>
        private Queue<WorkItem> workItemQueue = new Queue<WorkItem>();

        /// <summary>
        /// Reports that a thread is waiting
        /// </summary>
        private AutoResetEvent itemAddedSyncEvent = new AutoResetEvent(false);

        /// <summary>
        /// Create a synchronization object
        /// </summary>
        public Synchronizer2()
        {
            thread = Thread.CurrentThread;
        }

        /// <summary>
        /// Runs the message pump.
        /// </summary>
        /// <returns></returns>
        public void Run()
        {
            // Blocks the calling thread until Exit; items only run while some thread is inside
            // this loop.
            while (true)
            {
                //Suspend this Thread to wait for methods to be synchronized
                itemAddedSyncEvent.WaitOne();

                // When we arrive here, some methods are coming to this thread
                while (true)
                {
                    // The inner loop drains the whole queue on each wake-up, because an
                    // AutoResetEvent collapses several Set calls into one. Three BeginInvoke calls
                    // made before the pump wakes produce one wake-up that runs all three.
                    WorkItem workItem = null;
                    lock (workItemQueue)
                    {
                        if (workItemQueue.Count > 0)
                        {
                            workItem = workItemQueue.Dequeue();
                        }
                        else
                        {
                            // leave the endless loop
                            break;
                        }
                    }
                    // A null item can only be the sentinel queued by Exit; the event is closed and
                    // the pump ends.
                    if (workItem == null)
                    {
                        itemAddedSyncEvent.Close();
                        return;
                    }

                    // WorkItem gefunden
                    try
                    {
                        workItem.CallBack();
                    }
                    catch (Exception exception)
                    {
                        // Exceptions from Invoke items arrive here and are reported through the
                        // static event; BeginInvoke items keep theirs for EndInvoke.
                        OnThreadException(exception);
                    }
                }
            }
        }

        public void Exit()
        {
            lock (workItemQueue)
            {
                // Releases anyone waiting on pending items without running them. Their EndInvoke
                // then returns null, because neither a result nor an exception was stored.
                foreach (IAsyncResult pending in workItemQueue)
                {
                    if (pending != null)
                        ((ManualResetEvent)pending.AsyncWaitHandle).Set();
                }
                workItemQueue.Clear();
                // The null sentinel, queued after clearing, makes Run stop once it reaches it.
                workItemQueue.Enqueue(null);
                itemAddedSyncEvent.Set();
            }
        }

        /// <summary>
        /// Indicates whether the caller must call
        /// <see cref="System.ComponentModel.ISynchronizeInvoke.Invoke"/>
        /// when calling an object that implements this interface.
        /// </summary>
        /// <value><c>true</c> if the caller must call <b>Invoke</b>; 
        /// otherwise, <c>false</c>.</value>
        public bool InvokeRequired
        {
            get
            {
                // True on every thread other than the constructing one.
                return Thread.CurrentThread != thread;
            }
        }

        /// <summary>
        /// Executes the specified delegate on the thread that owns the control's underlying window handle.
        /// </summary>
        /// <param name="method">A delegate that contains a method to be called in the control's thread context.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the return value from the delegate being invoked, or null if the delegate has no return value.
        /// </returns>
        public object Invoke(Delegate method, object[] args)
        {
            // Must not be called on the pump thread itself: it blocks in EndInvoke until the pump
            // runs the item.
            WorkItem wi = new WorkItem(null, method, args, true);
            lock (workItemQueue)
            {
                workItemQueue.Enqueue(wi);
                itemAddedSyncEvent.Set();
            }
            try
            {
                return EndInvoke(wi);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Executes the specified delegate asynchronously on the thread that the control's underlying handle was created on.
        /// </summary>
        /// <param name="method">A delegate to a method that takes parameters of the same number and type that are contained in the args parameter.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method. This can be null if no arguments are needed.</param>
        /// <returns>
        /// An <see cref="T:System.IAsyncResult"/> interface that represents the result of the BeginInvoke operation.
        /// </returns>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // Returns the WorkItem itself as the IAsyncResult; pass it to EndInvoke to get the
            // value or the exception.
            WorkItem wi = new WorkItem(null, method, args, false);
            lock (workItemQueue)
            {
                workItemQueue.Enqueue(wi);
                itemAddedSyncEvent.Set();
            }
            return wi;
        }

        /// <summary>
        /// Retrieves the return value of the asynchronous operation represented by the IAsyncResult passed.
        /// </summary>
        /// <param name="result">The <see cref="System.IAsyncResult"/> interface that represents the asynchronous operation started by calling BeginInvoke.</param>
        /// <returns>
        /// The <see cref="System.Object"/> generated by the asynchronous operation.
        /// </returns>
        public object EndInvoke(IAsyncResult result)
        {
            // Blocks until the item has run or Exit released it. Only WorkItems created by this
            // class can be cast below.
            result.AsyncWaitHandle.WaitOne();
            WorkItem wi = (WorkItem)result;
            if (wi.Exception == null)
                return wi.MethodReturnedValue;
            else
                throw wi.Exception;
        }

        /// <summary>
        /// Occurs when an exception is thrown in the thread pump.
        /// </summary>
        public static event ThreadExceptionEventHandler ThreadException;

        /// <summary>
        /// Raises the <see cref="ThreadException"/> event.
        /// </summary>
        /// <param name="ex">The exception to pass to the event handler.</param>
        private void OnThreadException(Exception ex)
        {
            // The event is static, so a handler receives errors from every Synchronizer2 instance,
            // with that instance as sender.
            if (null != ThreadException)
            {
                ThreadException(this, new System.Threading.ThreadExceptionEventArgs(ex));
            }
        }
    }
}
