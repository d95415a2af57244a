/*
 * Provides one shared hub through which parts of the application raise and observe
 * application-wide notifications: zoom steps, activation, shutdown requests, scale-lock changes,
 * indexing-field events and undo-menu refreshes. Callers take the shared object from Instance,
 * attach handlers to its events and call the matching method. That method raises the event only if
 * some handler is attached. All methods except UpdateUndoMenu raise their event while holding a
 * lock on the instance, so those raises run one at a time.
 */
using System.Diagnostics;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The <C>CommandsDispacher</C> acts as a central point of communication and interaction.
	/// The different classes that need to interface to only communicate via this class. 
	/// </summary>
	public class CommandsDispatcher
	{
		public delegate void UnDoMenuUpdateDelegate();
		public delegate void IndexingFieldInitializedDelegate(object field);
		public delegate void IndexingFieldAdvancedSettingsDelegate(object field);
		public delegate void IndexingFieldHasAdvancedSettingsDelegate(object field, ref bool result);
		public delegate void AppActivatedDelegate();
		public delegate void AppShutdownRequestedDelegate();
		public delegate void ScaleLockUpdatedDelegate();
		public delegate void ZoomDelegate(int delta);

		public event ZoomDelegate ZoomEvent;
		public event AppActivatedDelegate AppActivatedEvent;
		public event AppShutdownRequestedDelegate AppShutdownRequestedEvent;
		public event ScaleLockUpdatedDelegate ScaleLockUpdatedEvent;
		public event IndexingFieldInitializedDelegate IndexingFieldInitializedEvent;
		public event IndexingFieldAdvancedSettingsDelegate IndexingFieldAdvancedSettingsEvent;
		public event IndexingFieldHasAdvancedSettingsDelegate IndexingFieldHasAdvancedSettingsEvent;
		public event UnDoMenuUpdateDelegate UnDoMenuUpdateEvent;

		private static CommandsDispatcher s_Instance;

		public static CommandsDispatcher Instance
		{
			get
			{
				// The instance is created on the first read of Instance, and every later read
				// returns that same object.
				if ( s_Instance == null )
					s_Instance = new CommandsDispatcher();
				return s_Instance;
			}
		}
		
		public void Zoom( int delta )
		{
			lock ( this )
			{
				if ( ZoomEvent != null ) ZoomEvent( delta );
			}
		}

		public void AppActivated()
		{
			lock ( this )
			{
				// The flag is set before handlers run, so handlers and later readers of
				// AppAlreadyActivated already see true. Nothing in this class clears it again.
				m_bAlreadyActivated = true;
				if ( AppActivatedEvent != null ) AppActivatedEvent();
			}
		}

		private bool m_bAlreadyActivated = false;
		/// <summary>
		/// This property lets code that subscribes after activation learn that AppActivated has
		/// already been raised.
		/// </summary>
		public bool AppAlreadyActivated
		{
			get
			{
				lock ( this )
				{
					return m_bAlreadyActivated;
				}
			}
		}

		public void AppShutdownRequested()
		{
			Trace.WriteLine( "Dispatching shutdown request." );

			lock ( this )
			{
				if ( AppShutdownRequestedEvent != null ) AppShutdownRequestedEvent();
			}
		}

		public void ScaleLockUpdated()
		{
			Trace.WriteLine( "Dispatching Scale lock updated request." );

			lock ( this )
			{
				if ( ScaleLockUpdatedEvent != null ) ScaleLockUpdatedEvent();
			}
		}

		public void IndexingFieldInitialized( object field )
		{
			lock ( this )
			{
				if ( IndexingFieldInitializedEvent != null ) IndexingFieldInitializedEvent( field );
			}
		}
		public void IndexingFieldAdvancedSettings( object field )
		{
			lock ( this )
			{
				if ( IndexingFieldAdvancedSettingsEvent != null ) IndexingFieldAdvancedSettingsEvent( field );
			}
		}
		public void IndexingFieldHasAdvancedSettings( object field, ref bool result )
		{
			lock ( this )
			{
				// Result starts as false, so the answer is false when no handler is attached. All
				// handlers receive the same variable, so each one sees, and may overwrite, the
				// value set by earlier handlers, and the last one to run decides.
				result = false;
				if ( IndexingFieldHasAdvancedSettingsEvent != null ) IndexingFieldHasAdvancedSettingsEvent( field, ref result );
			}
		}
		
		public void UpdateUndoMenu()
		{
			Trace.WriteLine( "Dispatching update UNDO menu  request.", "7.LOGSEV" );

			if ( UnDoMenuUpdateEvent != null ) UnDoMenuUpdateEvent();
		}

	}
}
