using System.Runtime.InteropServices;

namespace LICMANLib
{
   /// <summary>
   /// The licence manager's event source interface: it reports trace lines to its sinks.
   /// </summary>
   [ComImport]
   [Guid("3C9C44A4-ACA3-11D3-BF7D-0060087AF8CF")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface _ILicAdminEvents
   {
      [DispId(1)]
      void Trace([MarshalAs(UnmanagedType.BStr)] string message);
   }

   [ComVisible(false)]
   public delegate void _ILicAdminEvents_TraceEventHandler(string message);

   /// <summary>
   /// The .NET event form of _ILicAdminEvents, served by _ILicAdminEvents_EventProvider.
   /// </summary>
   [ComEventInterface(typeof(_ILicAdminEvents), typeof(_ILicAdminEvents_EventProvider))]
   [ComVisible(false)]
   public interface _ILicAdminEvents_Event
   {
      event _ILicAdminEvents_TraceEventHandler Trace;
   }

   /// <summary>
   /// One advised sink: forwards the server's Trace calls to one handler.
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   public sealed class _ILicAdminEvents_SinkHelper : _ILicAdminEvents
   {
      public _ILicAdminEvents_TraceEventHandler m_TraceDelegate;
      public int m_dwCookie;

      internal _ILicAdminEvents_SinkHelper()
      {
      }

      public void Trace(string message)
      {
         if (m_TraceDelegate != null)
         {
            m_TraceDelegate(message);
         }
      }
   }

   internal sealed partial class _ILicAdminEvents_EventProvider
   {
      event _ILicAdminEvents_TraceEventHandler _ILicAdminEvents_Event.Trace
      {
         add { add_Trace(value); }
         remove { remove_Trace(value); }
      }

      /// <summary>
      /// Unadvises every sink that is still advised and releases the connection point.
      /// </summary>
      private void Finalize()
      {
         System.Threading.Monitor.Enter(this);
         try
         {
            if (m_ConnectionPoint != null)
            {
               foreach (_ILicAdminEvents_SinkHelper sink in m_aEventSinkHelpers)
               {
                  m_ConnectionPoint.Unadvise(sink.m_dwCookie);
               }
               m_aEventSinkHelpers.Clear();
               if (Marshal.IsComObject(m_ConnectionPoint))
               {
                  Marshal.ReleaseComObject(m_ConnectionPoint);
               }
               m_ConnectionPoint = null;
            }
         }
         finally
         {
            System.Threading.Monitor.Exit(this);
         }
      }
   }
}
