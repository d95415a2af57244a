/*
 * Exposes the log-level combo box's COM selection event as a .NET event. A subscription lazily
 * looks up the connection point on the container and advises a new sink helper that carries the
 * handler. The cookie from that call is stored so the sink can be unadvised. Unsubscribing finds
 * the helper by delegate equality and unadvises it. Dispose, or the finalizer if Dispose was not
 * called, unadvises every remaining sink under the same instance lock and releases the point.
 */
namespace CommonControls_Scan
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed class ILogLevelComboBoxEvents_EventProvider : ILogLevelComboBoxEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak so the container's lifetime is not extended; Init casts its Target whenever the
        /// point has to be found again.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Sink helpers in the order their handlers were added; null until the first add and after
        /// the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no live connection point; add checks it to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called only from add while the lock is held; looks up the point for the event interface
        /// whose GUID is given below and resets the helper list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint p = null;
            Guid riid = new Guid(new byte[] { 0x29, 0xee, 0xd5, 0xd1, 0x30, 0x48, 0x22, 0x47, 0x99, 0x81, 0xe5, 0x69, 0xe9, 0xb5, 0x2e, 0xd0 });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out p);
           this.m_ConnectionPoint = p;
           this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public event ILogLevelComboBoxEvents_SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                ILogLevelComboBoxEvents_SinkHelper helper;
                int cookie;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(this, ref lockTaken);
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    // A fresh sink per handler means a delegate added twice is advised twice, each
                    // with its own cookie.
                    helper = new ILogLevelComboBoxEvents_SinkHelper();
                    cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    // The cookie is the only handle Unadvise takes, so remove and Disconnect read
                    // it from here.
                    helper.m_dwCookie = cookie;
                    helper.m_SelectionChangedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(this);
                    }
                }
            }
            remove
            {
                int helperCount;
                int index;
                ILogLevelComboBoxEvents_SinkHelper helper;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(this, ref lockTaken);
                    if (this.m_aEventSinkHelpers != null)
                    {
                        helperCount = this.m_aEventSinkHelpers.Count;
                        index = 0;
                        if (0 < helperCount)
                        {
                            while (true)
                            {
                                helper = (ILogLevelComboBoxEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                                // Stops at the first match, so only one subscription of a
                                // duplicated handler is removed per call.
                                if ((helper.m_SelectionChangedDelegate != null) && helper.m_SelectionChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // helperCount was read before RemoveAt, so a value of 1 means no
                                    // helper is left. The connection point is released, and the
                                    // next add calls Init again.
                                    if (helperCount <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                // If no helper matches, the loop ends after helperCount checks and
                                // the state is unchanged.
                                if (index >= helperCount)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(this);
                    }
                }
            }
        }

        public ILogLevelComboBoxEvents_EventProvider(object connectionPointContainer)
        {
            // Casting here rejects a non-container object as soon as the provider is built.
            this.m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer) connectionPointContainer, false);
        }

        ~ILogLevelComboBoxEvents_EventProvider()
        {
            this.Disconnect();
        }

        // Disconnects every sink that is still advised and releases the connection point.
        private void Disconnect()
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                    return;
                // Any exception from Unadvise or ReleaseComObject is ignored so the field below is
                // still cleared; if one is thrown inside the loop, the sinks after it are not
                // unadvised.
                try
                {
                    foreach (ILogLevelComboBoxEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
                catch (Exception)
                {
                }
                this.m_ConnectionPoint = null;
            }
        }

        public void Dispose()
        {
            this.Disconnect();
            // Teardown is already done, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
