/*
 * Bridges a COM connection point to .NET event subscription. Each added Trace handler gets its own
 * sink object, advised on the container's connection point, and removing the handler unadvises
 * that sink. The connection point is looked up lazily on the first add. It is released and cleared
 * when the last sink is removed, so a later add looks it up again. Both add and remove lock on the
 * instance.
 */
using System.Runtime.InteropServices;

namespace LICMANLib
{
   internal sealed partial class _ILicAdminEvents_EventProvider : _ILicAdminEvents_Event, System.IDisposable
   {
      /// <summary>
      /// The container is held weakly, so this provider does not keep it alive; Init casts its
      /// Target, which must still be live at that point.
      /// </summary>
      private System.WeakReference m_wkConnectionPointContainer;
      private System.Collections.ArrayList m_aEventSinkHelpers;
      private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

      public void Dispose()
      {
          Finalize();
          System.GC.SuppressFinalize(this);
      }

      public _ILicAdminEvents_EventProvider(object pointContainer)
      {
         m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pointContainer, false);
      }

      private void Init()
      {
         System.Runtime.InteropServices.ComTypes.IConnectionPoint pTempPoint = null;
         // Interface ID of the event interface whose connection point is requested from the
         // container.
         System.Guid eventsGuid = new System.Guid(0x3C9C44A4, 0xACA3, 0x11D3, 0xBF, 0x7D, 0x00, 0x60, 0x08, 0x7A, 0xF8, 0xCF);
         ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref eventsGuid, out pTempPoint);
         m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pTempPoint;

         m_aEventSinkHelpers = new System.Collections.ArrayList();
      }

      public void add_Trace(_ILicAdminEvents_TraceEventHandler handler)
      {
         System.Threading.Monitor.Enter(this);
         try
         {
            if (null == m_ConnectionPoint)
            {
               Init();
            }

            _ILicAdminEvents_SinkHelper newSink = new _ILicAdminEvents_SinkHelper();
            int cookie = 0;
            // Advise returns a cookie that Unadvise needs later, so the cookie is stored on the
            // sink.
            m_ConnectionPoint.Advise(newSink, out cookie);

            newSink.m_dwCookie = cookie;
            newSink.m_TraceDelegate = handler;
            m_aEventSinkHelpers.Add(newSink);
         }
         finally
         {
            System.Threading.Monitor.Exit(this);
         }
      }

      public void remove_Trace(_ILicAdminEvents_TraceEventHandler handler)
      {
         System.Threading.Monitor.Enter(this);
         try
         {
            if (null != m_aEventSinkHelpers)
            {
               int count = m_aEventSinkHelpers.Count;
               for (int i = 0; i < count; i++)
               {
                  _ILicAdminEvents_SinkHelper aSink = (_ILicAdminEvents_SinkHelper)m_aEventSinkHelpers[i];
                  // Only the first sink whose delegate equals the handler is removed, so a handler
                  // added twice needs two removals.
                  if ((null != aSink.m_TraceDelegate) && (aSink.m_TraceDelegate.Equals(handler)))
                  {
                     m_aEventSinkHelpers.RemoveAt(i);
                     m_ConnectionPoint.Unadvise(aSink.m_dwCookie);
                     // count was read before RemoveAt, so count <= 1 means the list is now empty.
                     // The point is released and both fields are nulled, which lets the next add
                     // call Init again.
                     if (count <= 1)
                     {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                     }
                     break;
                  }
               }
            }
         }
         finally
         {
            System.Threading.Monitor.Exit(this);
         }
      }
   }
}
