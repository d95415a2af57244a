/*
 * Declares the events an operation's state machine takes, from invoke with callback and its end
 * through work, success, failure, cancel, suspend and expiry.
 */
using System;

namespace DrabeTix.Cluster
{
 /// <summary>
 /// Events im OperationState 
 /// </summary>
 internal interface IOperationStateEvents
 {
  void BeginInvoke(string methodName,object[] parameters,IOperationCallback callback);
  object EndInvoke();
  void Cancel();
  void Work();
  void Succeeded(Object result);
  void Failed(Exception ex);
  void Suspend();
  void Expired(object o);
 }
}
