/*
 * Connects a COM connection point to a .NET SelectionChanged event. The first subscription finds
 * the connection point on the wrapped container. Each handler then gets its own sink helper
 * advised on that point, and the returned cookie is kept for unadvising later. Removing the last
 * handler releases the point, so the next subscription starts over through Init. Add, remove and
 * Disconnect all lock on the instance, and Dispose or the finalizer tears down any sinks that
 * remain.
 */
namespace CommonControls_Scan
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed class ILanguageComboBoxEvents_EventProvider : ILanguageComboBoxEvents_Event, IDisposable
    {
        /// <summary>
        /// Held weakly so this provider does not keep the COM container alive; Init reads Target
        /// each time the point must be found again.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One sink helper per subscribed handler, in subscription order; null before Init and
        /// again after the last handler is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected, which tells add that Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Finds the connection point for the event interface named by the GUID below and starts an
        /// empty helper list; runs only from add, under the lock.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            Guid eventsId = new Guid(new byte[] { 0x84, 240, 0xe9, 0xb1, 0xc6, 0x3b, 0x81, 0x4b, 0xab, 0x5d, 90, 0xe9, 0x18, 8, 0xd6, 0x31 });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref eventsId, out connectionPoint);
           this.m_ConnectionPoint = connectionPoint;
           this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public event ILanguageComboBoxEvents_SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                ILanguageComboBoxEvents_SinkHelper helper;
                int cookie;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(this, ref lockTaken);
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    // Each handler gets its own sink, so adding the same delegate twice advises
                    // two sinks with different cookies.
                    helper = new ILanguageComboBoxEvents_SinkHelper();
                    cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    // Unadvise accepts only this cookie, so it is stored on the helper for remove
                    // and Disconnect.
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
                ILanguageComboBoxEvents_SinkHelper helper;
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
                                helper = (ILanguageComboBoxEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                                // Only the first helper whose delegate equals the one being
                                // removed is dropped, so a handler added twice must be removed
                                // twice.
                                if ((helper.m_SelectionChangedDelegate != null) && helper.m_SelectionChangedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // helperCount is the count from before RemoveAt, so 1 means the list
                                    // has just become empty.
                                    if (helperCount <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                // When no helper matches, the loop stops after helperCount entries
                                // and nothing changes.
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

        public ILanguageComboBoxEvents_EventProvider(object connectionPointContainer)
        {
            // The cast runs here, so a container that lacks IConnectionPointContainer fails at
            // construction, not on first subscription.
            this.m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer) connectionPointContainer, false);
        }

        ~ILanguageComboBoxEvents_EventProvider()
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
                // Exceptions from Unadvise or the release are swallowed so the field is still
                // cleared; one that is thrown mid-loop skips the remaining sinks.
                try
                {
                    foreach (ILanguageComboBoxEvents_SinkHelper helper in this.m_aEventSinkHelpers)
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
            // Disconnect has already run, so finalization is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
