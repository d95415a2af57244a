/*
 * Holds a snapshot of one operation's settings, timing and outcome. Every field except hasFailed,
 * errorText and result is set once by the constructor and exposed read-only. ToString dumps all
 * public properties by reflection, and ParametersToString renders an argument array for tracing,
 * returning text only when the finest trace level is enabled. Clone is a shallow copy, so the
 * parameters array, tag and result object are shared with the original.
 */
using System;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Defines the properties of an <see cref="IOperation"/> instance.
	/// </summary>
	[Serializable]
	public class OperationProperties : ICloneable
	{
		private OperationState state;
		private string name;
		private string description;
		private string clientID;
		private string clusterNodeID;
		private object tag;
		private string operationTypeName;
		private string serviceType;
		private int priority;
		private TimeSpan timeout;
		private DateTime invokeTime;
		private DateTime startTime;
		private TimeSpan totalTime;
		private string methodName;
		private object[] parameters;
		private string initString;
		private string label;
		private bool hasFailed;
		private string errorText=string.Empty;

		/// <summary>
		/// hasFailed has no matching argument, so it starts false; result likewise stays null until
		/// the Result setter is used.
		/// </summary>
		public OperationProperties(OperationState state, string name, string description, string clientID, string clusterNodeID, object tag, string operationTypeName, string serviceType, int priority, TimeSpan timeout, DateTime invokeTime, DateTime startTime, TimeSpan totalTime, string methodName, object[] parameters, string initString, string label, string errorText)
		{
			this.state = state;
			this.name = name;
			this.description = description;
			this.clientID = clientID;
			this.clusterNodeID = clusterNodeID;
			this.tag = tag;
			this.operationTypeName = operationTypeName;
			this.serviceType = serviceType;
			this.priority = priority;
			this.timeout = timeout;
			this.invokeTime = invokeTime;
			this.startTime = startTime;
			this.totalTime = totalTime;
			this.methodName = methodName;
			this.parameters = parameters;
			this.initString = initString;
			this.label = label;
			this.errorText = errorText;
		}

		public OperationState State 
		{
			get {return state;}
		}

		public string Name
		{
			get {return name;}
		}

		public string Description
		{
			get {return description;}
		}

		public string ClientID
		{
			get {return clientID;}
		}

		public string ClusterNodeID
		{
			get {return clusterNodeID;}
		}

		public object Tag
		{
			get {return tag;}
		}

		public string OperationTypeName
		{
			get {return operationTypeName;}
		}

		public string ServiceType
		{
			get {return serviceType;}
		}

		public int Priority
		{
			get {return priority;}
		}

		public TimeSpan Timeout
		{
			get {return timeout;}
		}

		public DateTime InvokeTime
		{
			get {return invokeTime;}
		}

		public DateTime StartTime
		{
			get {return startTime;}
		}

		public TimeSpan TotalTime
		{
			get {return totalTime;}
		}

		public string MethodName
		{
			get {return methodName;}
		}

		public object[] Parameters
		{
			get {return parameters;}
		}

		public string InitString
		{
			get {return initString;}
		}

		public string Label
		{
			get {return label;}
		}
		
		public bool HasFailed
		{
			get{return hasFailed;}
			set{hasFailed=value;}
		}

		public string ErrorText
		{
			get{return errorText;}
			set{errorText=value;}
		}

		object result;

		public object Result
		{
			get{return result;}
			set{result=value;}
		}

		/// <summary>
		/// Returns a string representation of the operation properties.
		/// </summary>
		public override string ToString()
		{
			string s="Operation properties:\r\n";
			// GetProperties returns the public instance properties, so the settable HasFailed,
			// ErrorText and Result are listed along with the read-only ones.
			foreach(System.Reflection.PropertyInfo pi in this.GetType().GetProperties())
			{
				string v=string.Empty;
				// Parameters is always printed with an empty value, because an array's ToString
				// gives only its type name; ParametersToString shows its contents.
				if(pi.Name!="Parameters")
				{
					object o=pi.GetValue(this,null);
					if(o!=null)
						v=o.ToString();
				}

				// Each property becomes one indented line, e.g. Priority 3 gives   Priority="3"
				// plus CRLF; null values print as "".
				s+=string.Format("  {0}=\"{1}\"\r\n",pi.Name,v);
			}
			return s;
		}

		/// <summary>
		/// Converts the parameters of an operation to a string for tracing purposes only.
		/// </summary>
		/// <param name="parameters">The parameters to convert.</param>
		/// <remarks>
		/// This method writes only with finest trace settings.
		/// </remarks>
		public static string ParametersToString(object[] parameters)
		{
			// This check comes before parameters is read, so a null array is only dereferenced
			// when finest tracing is on.
			if(!trace.IsFinestEnabled)
				return string.Empty;

			string s="(";
			// Elements are comma-separated and quoted, e.g. {null, 5} yields ("null","5").
			for(int i=0;i<parameters.Length;i++)
			{
				if(i>0)
					s+=",";

				if(parameters[i]==null)
					s+="\"null\"";
				else if(parameters[i] is System.Collections.IDictionary)
				{
					System.Collections.IDictionary d=(System.Collections.IDictionary)parameters[i];
					s+="(";
					// Dictionary entries print unquoted as key:value, each followed by a comma, so
					// {a=1} gives (a:1,); a null value prints as null.
					foreach(object key in d.Keys)
					{
						string v=string.Empty;
						if(d[key]==null)
							v="null";
						else
							v=d[key].ToString();
						// Only values are cut to their first 80 characters; dictionary keys are
						// written in full.
						if(v.Length>80)
							v=v.Substring(0,80);
						s+=string.Format("{0}:{1}",key,v);
						s+=",";
					}
					s+=")";				
				}
				else 
				{
					string v=parameters[i].ToString();
					if(v.Length>80)
						v=v.Substring(0,80);
					s+="\""+v+"\"";
				}
			}
			s+=")";
			return s;
		}

		#region ICloneable Members

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		/// <summary>
		/// Static tracer shared by all instances; its finest level gates ParametersToString.
		/// </summary>
		private static DrabeTix.Diagnostics.Tracing.ITrace trace=DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer("DrabeTix.Cluster.Operation");
	}
}
