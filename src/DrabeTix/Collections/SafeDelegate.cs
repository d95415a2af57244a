using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Provide some extensions to the handling of Delegates
	/// </summary>
	public class SafeDelegate
	{
		/// <summary>
		/// Works similar handling of delegates like Delegate.DynamicInvoke()
		/// - But when one of the "targets of the delegates" is not reachable anymore
		/// this will NOT result in an exception.
		/// Nevertheless - this will return a new delegate and the "invalid" ones will be removed.
		/// </summary>
		/// <param name="eventHandler">Delegate</param>
		/// <param name="sender">object</param>
		/// <param name="args">EventArgs</param>
		/// <returns>If delegate is null - the return will be null,
		/// else it will attempt to succeed the delegate call.
		/// Nevertheless when one of the "targets of the delegates" is invalid the return will be
		/// // - like with Delegate.DynamicInvoke() - a new instantiation of Delegate.
		/// But this delegate will only contain all valid targets.
		/// </returns>
		public static Delegate Invoke(Delegate eventHandler, object sender, EventArgs args)
		{
			// The sender and args are packed into the argument array that DynamicInvoke expects.
			return Invoke(eventHandler, new object[] { sender, args });
		}

		/// <summary>
		/// Works similar handling of delegates like Delegate.DynamicInvoke()
		/// - But when one of the "targets of the delegates" is not reachable anymore
		/// this will NOT result in an exception.
		/// Nevertheless - this will return a new delegate and the "invalid" ones will be removed.
		/// </summary>
		/// <param name="args">An array of objects that are the arguments to pass to the method represented
		/// by the current delegate.-or-null, if the method represented by the current delegate does not
		/// require arguments.</param>
		/// <returns>If delegate is null - the return will be null,
		/// else it will attempt to succeed the delegate call.
		/// Nevertheless when one of the "targets of the delegates" is invalid the return will be
		/// // - like with Delegate.DynamicInvoke() - a new instantiation of Delegate.
		/// But this delegate will only contain all valid targets.
		/// </returns>
		public static Delegate Invoke(Delegate del, object[] args)
		{
			if (del == null)
				return null;
			Delegate result = del;
			// Each target is invoked separately, so one failure does not stop the rest.
			foreach (Delegate eventHandler in del.GetInvocationList())
				try
				{
					eventHandler.DynamicInvoke(args);
				}
				catch
				{
					// Any exception, not only an unreachable target, removes that handler from the
					// result; if every handler fails the result is null.
					result = Delegate.Remove(result, eventHandler);
				}
			return result;
		}
	}
}
