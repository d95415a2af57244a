/*
 * Runs delegates queued from any thread, one at a time, on whichever thread sits in
 * Synchronizer2.Run. Invoke and BeginInvoke wrap the delegate in a work item, enqueue it under the
 * queue lock and signal an auto-reset event. Run wakes, drains the queue and executes each item;
 * the item's wait handle then releases EndInvoke. Exit releases the callers still waiting and
 * enqueues a null item that makes Run close its event and return. Failures of a synchronous Invoke
 * reach the caller and the static ThreadException event; failures of BeginInvoke items are kept
 * for EndInvoke.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Security.Permissions;
using System.Collections.Generic;

namespace DrabeTix.Cluster
{

 /// <summary>
 /// CallBack runs the delegate with its stored arguments, keeps the return value, then sets the
 /// event so waiters on AsyncWaitHandle wake.
 /// </summary>
 [Serializable]
 class WorkItem:IAsyncResult
 {
  private object[] args;
  private object asyncState;
  private bool completed;
  private Delegate method;
  /// <summary>
  /// Manual-reset, so the event stays set once signalled and every later wait returns at once.
  /// </summary>
  private ManualResetEvent syncEvent;
  private object methodReturnedValue;

  internal WorkItem(object AsyncState,Delegate method,object[] args)
  {
   this.asyncState=AsyncState;
   this.method=method;
   this.args=args;
   this.syncEvent=new ManualResetEvent(false);
   this.completed=false;
  }

  object IAsyncResult.AsyncState
  {
   get
   {
    return this.asyncState;
   }
  }

  WaitHandle IAsyncResult.AsyncWaitHandle
  {
   get
   {
    return syncEvent;
   }
  }

  bool IAsyncResult.CompletedSynchronously
  {
   get
   {
    return false;
   }
  }

  bool IAsyncResult.IsCompleted
  {
   get
   {
    return this.Completed;
   }
  }

  private bool Completed
  {
   get
   {
    lock(this)
    {
     return this.completed;
    }
   }
   set
   {
    lock(this)
    {
     this.completed=value;
    }
   }
  }

  internal void CallBack()
  {
   this.MethodReturnedValue=this.method.DynamicInvoke(args);
   syncEvent.Set();
   this.Completed=true;
  }

  internal object MethodReturnedValue
  {
   get
   {
    lock(this)
    {
     return this.methodReturnedValue;
    }
   }
   set
   {
    lock(this)
    {
     this.methodReturnedValue=value;
    }
   }
  }
 }

 [SecurityPermission(SecurityAction.Demand, ControlThread=true)]
 public class Synchronizer2 : ISynchronizeInvoke
 {
  private System.Threading.Thread thread;
  private Queue<WorkItem> workItemQueue = new Queue<WorkItem>();
  /// <summary>
  /// Auto-reset: several Sets before Run waits collapse into one wake-up, which is why Run drains
  /// the whole queue each time.
  /// </summary>
  private AutoResetEvent itemAddedSyncEvent = new AutoResetEvent(false);

  public Synchronizer2()
  {
   this.thread = Thread.CurrentThread;
  }

  public void Run()
  {
   while(true)
   {
    this.itemAddedSyncEvent.WaitOne();

    while(true)
    {
     WorkItem workItem = null;

     // The lock covers only the dequeue; the item runs outside it, so other threads can keep
     // enqueuing meanwhile.
     lock(workItemQueue)
     {
      if (workItemQueue.Count > 0)
      {
       workItem = workItemQueue.Dequeue();
      }
      else
      {
       break;
      }
     }

     // Null is the sentinel that Exit enqueues; it closes the event and ends Run.
     if(workItem==null)
     {
      itemAddedSyncEvent.Close();

      return;
     }

     try
     {
      workItem.CallBack();
     }
     catch (Exception ex)
     {
      // Only synchronous items get here, because CallBack rethrows only for them; their caller
      // also gets the exception through EndInvoke.
      OnThreadException(ex);
     }
    }//while(true)
   }//while(true)
  }

  public void Exit()
  {
   lock(workItemQueue)
   {
    // Setting each pending handle releases callers blocked in EndInvoke; their item never ran, so
    // they get null back.
    foreach (WorkItem pending in workItemQueue)
    {
     if (pending != null)
      ((ManualResetEvent)((IAsyncResult)pending).AsyncWaitHandle).Set();
    }
    workItemQueue.Clear();
    workItemQueue.Enqueue(null);
    itemAddedSyncEvent.Set();
   }
  }

  public bool InvokeRequired
  {
   get
   {
    // True on any thread other than the one that constructed this instance, whichever thread calls
    // Run.
    return System.Threading.Thread.CurrentThread!=thread;
   }
  }

  /// <summary>
  /// Blocks until the Run thread executes the item; called from that thread, it would wait on an
  /// item only that thread can run.
  /// </summary>
  public object Invoke(Delegate method, object[] args)
  {
   // True marks the item synchronous, so a failure is both stored and rethrown into Run.
   WorkItem workItem = new WorkItem(null, method, args, true);

   lock (this.workItemQueue)
   {
    this.workItemQueue.Enqueue(workItem);
    this.itemAddedSyncEvent.Set();
   }

   try
   {
    return EndInvoke(workItem);
   }
   catch (Exception ex)
   {
    throw ex;
   }
  }

  public IAsyncResult BeginInvoke(Delegate method, object[] args)
  {
   WorkItem workItem=new WorkItem(null,method,args, false);

   lock(this.workItemQueue)
   {
    this.workItemQueue.Enqueue(workItem);
    this.itemAddedSyncEvent.Set();
   }

   return workItem;
  }

  public object EndInvoke(IAsyncResult result)
  {
   // The handle is set after the item runs or by Exit.
   result.AsyncWaitHandle.WaitOne();
   // Only items created by this class's Invoke or BeginInvoke can be cast here.
   WorkItem item=(WorkItem)result;
   if (item.Exception == null)
   {
    return item.MethodReturnedValue;
   }
   else
   {
    throw item.Exception;
   }
  }
  
  /// <summary>
  /// Static, so it is shared by all instances; handlers receive the instance as sender.
  /// </summary>
  public static event ThreadExceptionEventHandler ThreadException;
  private void OnThreadException(Exception ex)
  {
   if (ThreadException != null)
    ThreadException(this, new ThreadExceptionEventArgs(ex));
  }

  [Serializable]
  private class WorkItem:IAsyncResult
  {
   private object[] args;
   private object asyncState;
   private bool completed;
   private Delegate method;
   private ManualResetEvent syncEvent;
   private object methodReturnedValue;
   private bool synchronousInvoke;
   private Exception exception;

   internal WorkItem(object AsyncState,Delegate method,object[] args,bool synchronousInvoke)
   {
    this.asyncState=AsyncState;
    this.method=method;
    this.args=args;
    this.syncEvent=new ManualResetEvent(false);
    this.completed=false;
    this.synchronousInvoke = synchronousInvoke;
   }

   object IAsyncResult.AsyncState
   {
    get
    {
     return this.asyncState;
    }
   }

   WaitHandle IAsyncResult.AsyncWaitHandle
   {
    get
    {
     return syncEvent;
    }
   }

   bool IAsyncResult.CompletedSynchronously
   {
    get
    {
     return false;
    }
   }

   bool IAsyncResult.IsCompleted
   {
    get
    {
     return this.Completed;
    }
   }

   private bool Completed
   {
    get
    {
     lock(this)
     {
      return this.completed;
     }
    }
    set
    {
     lock(this)
     {
      this.completed=value;
     }
    }
   }

   public Exception Exception
   {
    get
    {
     return this.exception;
    }
   }
 
   internal void CallBack()
   {
    try
    {
     this.MethodReturnedValue=this.method.DynamicInvoke(args);
    }
    catch(Exception ex)
    {
     // DynamicInvoke wraps the method's exception in a TargetInvocationException, so the inner
     // exception is the one the delegate threw.
     this.exception = ex.InnerException;
     if (this.synchronousInvoke)
      throw;
    }
    finally
    {
     // Set in finally, so EndInvoke is released whether the delegate succeeded or failed.
     syncEvent.Set();
     this.Completed=true;
    }
   }

   internal object MethodReturnedValue
   {
    get
    {
     lock(this)
     {
      return this.methodReturnedValue;
     }
    }
    set
    {
     lock(this)
     {
      this.methodReturnedValue=value;
     }
    }
   }
  }
 }
}
