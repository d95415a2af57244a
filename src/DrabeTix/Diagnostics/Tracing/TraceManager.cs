/*
 * Keeps a process-wide registry of named tracers plus one separate root tracer, creating tracers
 * lazily on first request. A tracer's dotted name fixes its parent: Tracer's Name setter calls
 * GetTracer on the prefix, so requesting "a.b.c" also registers "a.b" and "a". The static
 * constructor hooks process exit and domain unload to Shutdown. Shutdown raises Exit, strips
 * unprotected listeners from root and every registered tracer, and resets TraceConfigurator.
 * ResetConfiguration runs Shutdown and then returns every level to inheritance. GetTracers filters
 * the registry by a dotted pattern in which "*" matches any one segment.
 */
using System;

using DrabeTix.ApplicationEnvironment;
using DrabeTix.Collections;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///  The <see cref="TraceManager"/> manages all Tracers.
	/// </summary>
	public class TraceManager
	{
		/// <summary>
		/// Keyed by full dotted name; root is never stored here, so enumerating Values never yields
		/// root.
		/// </summary>
		private static SyncDictionary<string, Tracer> tracers = new SyncDictionary<string, Tracer>();
		/// <summary>
		/// Root starts at Info and, as root, always reports its own level rather than a parent's.
		/// </summary>
		private static Tracer root = new Tracer(TraceLevel.Info, true);
		/// <summary>
		/// The exit event of the AppDomain
		/// </summary>
        public static EventHandler Exit = null;

  		/// <summary>
  		/// Runs before the class is first used, so the exit hooks are in place by the time any
  		/// tracer is requested.
  		/// </summary>
  		static TraceManager() {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler( OnProcessExit );
            AppDomain.CurrentDomain.DomainUnload += new EventHandler( OnDomainUnload );
        }

        private static void OnProcessExit( object sender, EventArgs e ) {
            Shutdown();
        }

        private static void OnDomainUnload( object sender, EventArgs e ) {
            Shutdown();
        }

		#region Methods


		/// <summary>
		/// This method causes Tracers to close all their TraceListeners and destroy them.
		/// </summary>
		public static void Shutdown ()
		{
			try 
			{
				// Exit handlers run before any listener is closed, so they can still write through
				// them.
				if ( Exit != null ) 
					Exit( null, EventArgs.Empty );

				// Root goes first, then every registered tracer while the registry's SyncRoot is
				// held for the enumeration.
				root.RemoveAllTraceListeners ();
				lock (tracers.SyncRoot)
				{
					foreach (Tracer tracer in tracers.Values)
					{
						tracer.RemoveAllTraceListeners ();
					}
				}
				// The empty catch means a failure at any step, including inside an Exit handler,
				// silently skips the remaining steps.
				TraceConfigurator.Reset();
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Retrieve a Tracer by name. If the tracer does not exists, a new tracer will be created.
		/// The Tracer name semantic is hierarchical, like: 
		///		root: TraceManager.RootTracer
		///		child: TraceManager.GetTracer("aa")
		///		grandchild: TraceManager.GetTracer("aa.bb");
		///	If the specified tracer (child, grandchild, ...) is not yet set, the new Tracer takes its configuration 
		///	(Level, Motification, Listeners, ...) from the most specific tracer object that has already been set. For 
		///	example, consider a scenario in which tracer "grandchild" is not set yet. The closest Tracer that has 
		///	already been set is tracer "child" so the grandchild tracer takes these configurations from the child. In 
		///	the case where tracer 'child' has not been set either, "grandchild" will look to the root. Thus the 
		///	Tracer hierarchy is and behaves like a family tree. 
		/// </summary>
		/// <param name="name">The name of the wanted Tracer.</param>
		/// <returns>The Tracer with the given name.</returns>
		public static ITrace GetTracer( string name )
		{
			// A null or empty name maps to root and never creates a registry entry.
			if ( name == null || name == string.Empty )
			{
				return root;
			}
			// This relies on a missing key reading as null. Constructing the Tracer assigns Name,
			// which registers its ancestors, so they are in the registry before this entry is
			// added.
			if (tracers[name] == null)
			{
				tracers[name] = new Tracer(name);
			}
			return tracers[name];
		}
		/// <summary>
		/// Returns the tracer for the type specified.
		/// </summary>
		/// <param name="type">The type the tracer will be associated with.</param>
		/// <returns>The tracer associated with the given type.</returns>
		public static ITrace GetTracer(Type type)
		{
			// The namespace-qualified name makes namespaces the hierarchy, so a type "A.B.C" gets
			// parent "A.B"; nested types use '+' in FullName, which is not split.
			return GetTracer(type.FullName);
		}

		/// <summary>
		/// The root tracer from which all child tracers are linked.
		/// </summary>
		public static ITrace RootTracer
		{
			get
			{
				return root;
			}
		}
		/// <summary>
		/// Returns a list of all tracers.
		/// </summary>
		/// <returns>A list of all tracers.</returns>
		/// <example>Call this method with 'path' = null to get all tracers.</example>
		/// <example>Call this method with 'path' = "digilib.scriptingdocument" to get this exact tracer (if defined).</example>
		/// <example>Call this method with 'path' = "digilib.*" to get all tracer beneath the given path than that parent itself.</example>
		/// <example>Call this method with 'path' = "digilib.scripting.significant.scriptingdocument" to get this exact tracer (if defined).</example>
		/// <example>Call this method with 'path' = "digilib.scripting.*.scriptingdocument" to get all tracer beneath any path which matches 'digilib.scripting.&lt;something&gt;.scriptingdocument'.</example>
		/// <example>Call this method with 'path' = "digilib.scripting.significant.*" to get all tracer beneath the given path than that parent itself.</example>
		public static ITrace[] GetTracers(string path)
		{
			// Root is not in the registry, so it is never returned, not even for a null path.
			System.Collections.Generic.List<ITrace> list = new System.Collections.Generic.List<ITrace>();
			if (string.IsNullOrEmpty(path))
			{
				foreach (ITrace tracer in tracers.Values)
				{
					list.Add(tracer);
				}
			}
			else
			{
				// Example: the path "a.*" splits into ["a","*"]. The name "a.b.c" matches "a" at
				// i=0, then "*" at i=1, which is the last segment, so it is added. The name "a"
				// hits i >= its length at i=1 and is skipped. Any name with at least as many
				// segments whose leading segments match is returned, so "a.b" also returns
				// "a.b.c".
				string[] objectifiedPath = path.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (Tracer tracer in tracers.Values)
				{
					string[] objectifiedName = tracer.Name.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
					for (int i=0; i<objectifiedPath.Length; i++)
					{
						if (i >= objectifiedName.Length)
						{
							break;
						}
						if (objectifiedPath[i] != "*" && objectifiedName[i] != objectifiedPath[i])
						{
							break;
						}
						// The tracer is added only after the last pattern segment has matched, at
						// most once per tracer.
						if (i+1 == objectifiedPath.Length)
						{
							list.Add(tracer);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns the path where the trace files will be stored.
        /// </summary>
        public static string RootPath { get { return SpecialFolders.GetTraceRootPath(); } }

		#endregion

		#region Methods -- Interfal

		/// <summary>
		/// Override Level settings defined in config file with the build in settings. 
		/// This is done by setting all Tracer.isLevelNull to true.
		/// </summary>
		public static void ResetConfiguration()
		{
			// Root is set before Shutdown runs, and Shutdown also calls TraceConfigurator.Reset.
			root.Level = TraceLevel.Info;
			Shutdown();
			lock (tracers.SyncRoot)
			{
				foreach (Tracer tracer in tracers.Values)
				{
					// The Level setter clears isLevelNull, so the flag must be set afterwards;
					// each tracer then inherits its level from its parent again and the stored
					// Info is ignored.
					tracer.Level = TraceLevel.Info;
					tracer.isLevelNull = true;
					tracer.Additivity = true;
				}			
			}
		}
		#endregion
	}
}
