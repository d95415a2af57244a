using System;
using System.Collections;
using System.Collections.Specialized;
using DrabeTix.Collections;
using DrabeTix.ApplicationEnvironment;
using System.Diagnostics;


namespace DrabeTix.Cluster
{
	/// <summary>
	/// Abstract base class for objects (e.g. conversion objects) running on a ClusterNode.
	/// This class must be derived by classes that are served at ClusterNode.
	/// The virtual ProcessOperation method can be overwritten by the optional directly
	/// accessible operation interface (if you need this approach).
	/// <br/>
	/// Note: This class is marshal by reference, so an object of this type cannot be
	/// transferred by value. 
	/// </summary>
	public abstract class ClusterNodeObject : MarshalByRefObject, IClusterNodeObject
	{
		protected OperationType operationType;
		protected uint documentCount;
		protected ClusterNodeBase clusterNode;

		public event EventHandler ObjectClosedEventHandler;

		public virtual OperationType OperationType
		{
			get { return this.operationType; }
			set
			{
				// The init runs again only when no type is set yet or the new type has a different
				// Guid, so setting the same type twice does no work.
				if (operationType == null || operationType.Guid != value.Guid)
				{
					try
					{
						// Init and the stored field each get their own clone, so later changes to
						// the caller's object or to the one Init keeps do not reach this one.
						Init((OperationType) value.Clone());
						operationType = (OperationType) value.Clone();
					}
					catch
					{
						// On failure the type is cleared, so the next assignment runs Init again
						// even with the same Guid, and the node is told before the exception goes
						// up.
						operationType = null;
						if (clusterNode != null)
						{
							clusterNode.InitFailed();
						}
						throw;
					}
				}
			}
		}

		/// <summary>
		/// This method will be called when a ClusterNode is started or restarted by the LoadManager.
		/// </summary>
		public virtual void Init(OperationType operationType)
		{
		}

		public uint DocumentCount
		{
			get { return this.documentCount; }
		}

		/// <summary>
		/// Frees all resources.
		/// </summary>
		public virtual void Close()
		{
			OnObjectClosed(this, ClusterNodeState.Ready);
		}

		/// <summary>
		/// Priority in which the current process is running.
		/// </summary>
		public ProcessPriorityClass ProcessPriorityClass
		{
			get
			{
				try
				{
					return Process.GetCurrentProcess().PriorityClass;
				}
				catch
				{
					return ProcessPriorityClass.Normal;
				}
			}
		}

		protected void OnObjectClosed(object obj, ClusterNodeState state)
		{
			if (ObjectClosedEventHandler != null)
			{
				// The handler is replaced with whatever SafeDelegate.Invoke returns, which lets
				// that helper drop subscribers.
				this.ObjectClosedEventHandler =
					SafeDelegate.Invoke(ObjectClosedEventHandler, this,
										new ClusterNodeObjectClosedEventArgs(obj, state)) as EventHandler;
			}
		}

		/// <summary>
		/// Split a paramString in key=value pairs dived by ';'.
		/// E.g.:
		/// key1=value1;key2=value2;
		/// </summary>
		public static IDictionary SplitParamString(string paramString)
		{
			ListDictionary hash = new ListDictionary();

			if (paramString == null)
			{
				return hash;
			}
			string[] keyValuePair = paramString.Split(';');

			foreach (string pair in keyValuePair)
			{
				// Empty segments are skipped, so a trailing ';' or ";;" is accepted; a later
				// duplicate key overwrites the earlier value.
				if (pair.Trim().Length > 0)
				{
					string[] p = pair.Split('=');

					// Each pair needs exactly one '=', so "a=b=c" or "a" throws for the whole
					// string; values cannot contain '='.
					if (p.Length != 2)
					{
						throw new Exception(string.Format("Bad parameter string format \"{0}\"", paramString));
					}
					hash[p[0]] = p[1];
				}
			}
			return hash;
		}

		/// <summary>
		/// Returning null gives the remoted object an unlimited lease, so it is not collected while
		/// clients still hold proxies.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void SetClusterNode(ClusterNodeBase clusterNode)
		{
			this.clusterNode = clusterNode;
		}

		/// <summary>
		/// Name of the cluster node that hosts this object.
		/// </summary>
		protected string ClusterNodeName
		{
			get { return clusterNode.Name; }
		}
	}

	/// <summary>
	/// Container class for the ClusterNodeObject.ObjectClosedEventHandler event.
	/// </summary>
	[Serializable]
	public class ClusterNodeObjectClosedEventArgs : EventArgs
	{
		/// <summary>
		/// The ClusterNode-Object that is closed.
		/// </summary>
		public Object Object;

		/// <summary>
		/// The state of the ClusterNode-Object at close time.
		/// </summary>
		public ClusterNodeState State;

		public ClusterNodeObjectClosedEventArgs(Object obj, ClusterNodeState state)
		{
			this.Object = obj;
			this.State = state;
		}
	}


}
