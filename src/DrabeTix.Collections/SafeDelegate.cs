/*
 * Calls each handler of a delegate on its own, so one that throws cannot stop the rest. It returns
 * the delegate minus the handlers that threw, or null if none are left.
 */
using System;

namespace DrabeTix.Collections
{
	public class SafeDelegate
	{
		public static Delegate Invoke(Delegate eventHandler, object sender, EventArgs args)
		{
			return Invoke(eventHandler, new object[] { sender, args });
		}


		public static Delegate Invoke(Delegate del, object[] args)
		{
			if (del == null)
			{
				return null;
			}
			Delegate retDelegate = del;

			Delegate[] list = del.GetInvocationList();
			foreach (Delegate d in list)
			{
				try
				{
					d.DynamicInvoke(args);

				}
				catch
				{
					retDelegate = Delegate.Remove(retDelegate, d);
				}
			}

			return retDelegate;
		}
	}
}
