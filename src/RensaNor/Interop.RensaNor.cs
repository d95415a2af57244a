/*
 * Bridges COM connection-point events from an image-view source object to .NET delegates. The
 * constructor only stores the source as an IConnectionPointContainer. The first add_ call runs
 * Init, which asks that container for the connection point and creates the helper list. Every add_
 * method makes its own sink helper, registers it with Advise, and records the returned cookie and
 * one delegate on it. The matching remove_ method finds that helper by delegate equality,
 * unregisters it with Unadvise, and releases the connection point once no helper is left. All add_
 * and remove_ calls lock on this instance, so they run one at a time over the three shared fields.
 */
namespace RensaNor
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using ComTypes = System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// EventProvider
    /// </summary>
    internal sealed partial class _CgkImageViewEvents_EventProvider : _CgkImageViewEvents_Event, IDisposable
    {
        /// <summary>
        /// Source object, cast once in the constructor and kept for the provider's lifetime so Init
        /// can look the connection point up again after the last removal has released it.
        /// </summary>
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One sink helper per subscribed delegate, across every event kind, in the order the add_
        /// calls ran. It is null until the first add_ call and again after the last helper is
        /// removed, which is why every remove_ method tests it before searching.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Connection point for the source's event interface, or null while no handler of any kind
        /// is attached; add_ methods use null as the signal to call Init.
        /// </summary>
        private ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only from add_ methods, under the lock, when m_ConnectionPoint is null. It always
        /// starts a fresh helper list, which is consistent because remove_ methods null this list
        /// and the connection point together.
        /// </summary>
        private void Init()
        {
            ComTypes.IConnectionPoint pCP;
            // Interface identifier handed to FindConnectionPoint to choose which outgoing
            // interface of the source to connect to.
            Guid _uuid = new Guid(0xF16CBAB0, 0xACEF, 0x11D1, 0x92, 0x70, 0x00, 0x80, 0x29, 0xEB, 0xE2, 0xA3);
            // If the container fails the lookup, the call throws, m_ConnectionPoint stays null and
            // no list is created, so the next add_ call simply tries again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref (_uuid), out pCP);
            this.m_ConnectionPoint = (ComTypes.IConnectionPoint)pCP;
            // The list is created only after the lookup succeeded, so a non-null list always comes
            // with a non-null connection point.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Attaches one Click handler over a dedicated connection: a handler added twice gets two
        /// helpers and two cookies, and the source then calls each of those helpers for every
        /// event.
        /// </summary>
        public void add_Click(_CgkImageViewEvents_ClickEventHandler ClickDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            // The lock spans lazy Init, Advise and the list insert, so a concurrent remove_ cannot
            // release the connection point between those steps.
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // Advise registers the helper with the source and returns the cookie that Unadvise
                // needs later; if it throws, the helper is never added to the list while the
                // connection point stays open.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // Only the Click field is set on this helper; its other delegate fields stay
                // unset, which is how remove_ methods for the other events pass over it.
                Helper.m_ClickDelegate = ClickDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one Click subscription. It scans helpers in list order, takes the first whose
        /// Click delegate equals the argument, and stops, so a handler added twice needs two calls.
        /// An unknown delegate, or a call before any add_, changes nothing.
        /// </summary>
        public void remove_Click(_CgkImageViewEvents_ClickEventHandler ClickDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // cnt counts helpers for all events and is taken before any removal: with a
                    // Click, a KeyUp and two MouseMove handlers attached, cnt is 4, and removing
                    // the Click handler keeps the connection point open.
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        // Delegate equality compares target and method, so a new delegate built
                        // from the same instance method matches the stored one.
                        if (Helper.m_ClickDelegate != null && Helper.m_ClickDelegate.Equals((ClickDelegate)))
                        {
                            // The helper leaves the list before Unadvise runs; if Unadvise throws,
                            // the helper and its cookie are already gone from the list.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // cnt == 1 means this helper was the only one left and the list is now
                            // empty; releasing the connection point and nulling both fields
                            // returns the provider to its state before Init.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Leaving right after RemoveAt also keeps the loop from indexing the
                            // shortened list with the old cnt.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a MouseMove handler with the same sequence as add_Click; a MouseMove handler
        /// and a Click handler added back to back are separate helpers with separate cookies.
        /// </summary>
        public void add_MouseMove(_CgkImageViewEvents_MouseMoveEventHandler MouseMoveDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                // Taken only when no handler of any event is attached; once, say, a Click handler
                // exists, the existing connection point is reused.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_MouseMoveDelegate = MouseMoveDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first helper whose MouseMove delegate equals the argument, leaving later
        /// duplicates subscribed.
        /// </summary>
        public void remove_MouseMove(_CgkImageViewEvents_MouseMoveEventHandler MouseMoveDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        // Helpers made by other add_ methods leave this field unset and fail the
                        // null test, so Equals is never called on them.
                        if (Helper.m_MouseMoveDelegate != null && Helper.m_MouseMoveDelegate.Equals((MouseMoveDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Example: one MouseMove handler and nothing else gives cnt 1, so
                            // removing it releases the connection point and a later add_ of any
                            // event calls Init again.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an LButtonDown handler; its helper sits in the shared list among helpers of
        /// other events, in call order.
        /// </summary>
        public void add_LButtonDown(_CgkImageViewEvents_LButtonDownEventHandler LButtonDownDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // The source learns about the helper before its delegate is assigned; the lock
                // orders these two steps only against other add_ and remove_ calls on this
                // provider.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_LButtonDownDelegate = LButtonDownDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one LButtonDown subscription by delegate equality; when nothing matches, the
        /// list and the connection are left as they were.
        /// </summary>
        public void remove_LButtonDown(_CgkImageViewEvents_LButtonDownEventHandler LButtonDownDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // If the same LButtonDown handler sits at positions 0 and 2, this call removes
                    // position 0 and unadvises its cookie, and the helper that moves to position 1
                    // stays subscribed.
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_LButtonDownDelegate != null && Helper.m_LButtonDownDelegate.Equals((LButtonDownDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // The release happens only when the last helper of any event goes;
                            // removing the last LButtonDown handler while other events still have
                            // handlers leaves the connection open.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an LButtonUp handler. A null delegate is stored as it is, and such a helper
        /// can never be matched by remove_LButtonUp, because that method skips null fields.
        /// </summary>
        public void add_LButtonUp(_CgkImageViewEvents_LButtonUpEventHandler LButtonUpDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_LButtonUpDelegate = LButtonUpDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// The scan stops at the first match, so it makes at most one pass over the helpers present
        /// when it started.
        /// </summary>
        public void remove_LButtonUp(_CgkImageViewEvents_LButtonUpEventHandler LButtonUpDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_LButtonUpDelegate != null && Helper.m_LButtonUpDelegate.Equals((LButtonUpDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise takes the cookie that Advise returned for this helper, so
                            // only this one connection is dropped and every other helper keeps its
                            // own.
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an RButtonDown handler; each call adds exactly one list entry, so the list
        /// length equals the number of live subscriptions across all events.
        /// </summary>
        public void add_RButtonDown(_CgkImageViewEvents_RButtonDownEventHandler RButtonDownDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // The cookie is stored on the helper at once so remove_RButtonDown can later hand
                // it back to Unadvise.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_RButtonDownDelegate = RButtonDownDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Returns without effect while m_aEventSinkHelpers is null, which is the state before the
        /// first add_ and after the final remove_.
        /// </summary>
        public void remove_RButtonDown(_CgkImageViewEvents_RButtonDownEventHandler RButtonDownDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_RButtonDownDelegate != null && Helper.m_RButtonDownDelegate.Equals((RButtonDownDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                // ReleaseComObject drops the runtime wrapper's hold on the
                                // connection point, while the container in
                                // m_ConnectionPointContainer is still held so Init can fetch the
                                // point again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an RButtonUp handler over its own connection; when this is the first handler
        /// of any kind, Init runs first under the same lock.
        /// </summary>
        public void add_RButtonUp(_CgkImageViewEvents_RButtonUpEventHandler RButtonUpDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // After the first subscription, Advise is the only call that reaches the source;
                // the connection point itself is reused.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_RButtonUpDelegate = RButtonUpDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first RButtonUp helper whose delegate matches; helpers carrying other
        /// events' delegates are skipped by the null test.
        /// </summary>
        public void remove_RButtonUp(_CgkImageViewEvents_RButtonUpEventHandler RButtonUpDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_RButtonUpDelegate != null && Helper.m_RButtonUpDelegate.Equals((RButtonUpDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Example: RButtonUp and KeyDown handlers attached gives cnt 2, so
                            // removing the RButtonUp handler unadvises it but keeps the connection
                            // point for KeyDown.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a KeyDown handler; the work is the same per event, only the helper field that
        /// receives the delegate differs.
        /// </summary>
        public void add_KeyDown(_CgkImageViewEvents_KeyDownEventHandler KeyDownDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // Each Advise yields a cookie for this helper alone, so KeyDown handlers can be
                // removed independently of each other.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_KeyDownDelegate = KeyDownDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one KeyDown subscription, the earliest added one that is equal to the argument.
        /// </summary>
        public void remove_KeyDown(_CgkImageViewEvents_KeyDownEventHandler KeyDownDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        // Checking for null before Equals keeps the comparison off helpers from
                        // other events, whose KeyDown field was never set.
                        if (Helper.m_KeyDownDelegate != null && Helper.m_KeyDownDelegate.Equals((KeyDownDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // After the release, both fields are null, so remove_ calls do nothing
                            // and the next add_ rebuilds the connection through Init.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an UnloadImage handler; like every add_ method, it reuses m_ConnectionPoint
        /// when it is non-null and otherwise initializes it.
        /// </summary>
        public void add_UnloadImage(_CgkImageViewEvents_UnloadImageEventHandler UnloadImageDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // The delegate goes only into the UnloadImage field, which is the single field
                // remove_UnloadImage reads.
                Helper.m_UnloadImageDelegate = UnloadImageDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first UnloadImage helper whose delegate equals the argument; any duplicates
        /// added later stay attached.
        /// </summary>
        public void remove_UnloadImage(_CgkImageViewEvents_UnloadImageEventHandler UnloadImageDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_UnloadImageDelegate != null && Helper.m_UnloadImageDelegate.Equals((UnloadImageDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Only the last remaining helper of any kind triggers the release; an
                            // UnloadImage helper among others just leaves the list.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a LoadImage handler on its own cookie; adding it after removing every other
        /// handler goes through Init again and starts a new list.
        /// </summary>
        public void add_LoadImage(_CgkImageViewEvents_LoadImageEventHandler LoadImageDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // The LoadImage field set here is the only one remove_LoadImage compares against.
                Helper.m_LoadImageDelegate = LoadImageDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one LoadImage subscription; a delegate that was never added, or one that is
        /// null, matches nothing.
        /// </summary>
        public void remove_LoadImage(_CgkImageViewEvents_LoadImageEventHandler LoadImageDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_LoadImageDelegate != null && Helper.m_LoadImageDelegate.Equals((LoadImageDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Example: a list of one LoadImage helper gives cnt 1, so removing it
                            // leaves no helpers, and the connection point is released and nulled.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingPosition handler; the list insert comes last, after Advise has
        /// succeeded.
        /// </summary>
        public void add_DrawingPosition(_CgkImageViewEvents_DrawingPositionEventHandler DrawingPositionDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                // If the source rejects the sink, Advise throws and the list keeps its earlier
                // length.
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                Helper.m_DrawingPositionDelegate = DrawingPositionDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first DrawingPosition subscription equal to the argument and unadvises only
        /// that helper's cookie.
        /// </summary>
        public void remove_DrawingPosition(_CgkImageViewEvents_DrawingPositionEventHandler DrawingPositionDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingPositionDelegate != null && Helper.m_DrawingPositionDelegate.Equals((DrawingPositionDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // With other helpers still present, cnt is at least 2 and the
                            // connection point survives this removal.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingSize handler; repeated calls with one delegate build one helper per
        /// call.
        /// </summary>
        public void add_DrawingSize(_CgkImageViewEvents_DrawingSizeEventHandler DrawingSizeDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // Stored in the DrawingSize field, leaving the helper's other event fields unset.
                Helper.m_DrawingSizeDelegate = DrawingSizeDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one DrawingSize subscription; three adds of the same handler need three removes
        /// before it stops being called.
        /// </summary>
        public void remove_DrawingSize(_CgkImageViewEvents_DrawingSizeEventHandler DrawingSizeDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingSizeDelegate != null && Helper.m_DrawingSizeDelegate.Equals((DrawingSizeDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // When this was the only helper, the release puts the provider back to
                            // the same state the constructor left it in.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingSelect handler; the lock on this instance also serializes it with
        /// remove_ methods of other events.
        /// </summary>
        public void add_DrawingSelect(_CgkImageViewEvents_DrawingSelectEventHandler DrawingSelectDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // Only the DrawingSelect field is written; the remaining event fields on this
                // helper stay unset.
                Helper.m_DrawingSelectDelegate = DrawingSelectDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the earliest matching DrawingSelect helper from the shared list.
        /// </summary>
        public void remove_DrawingSelect(_CgkImageViewEvents_DrawingSelectEventHandler DrawingSelectDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingSelectDelegate != null && Helper.m_DrawingSelectDelegate.Equals((DrawingSelectDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // cnt holds the list size from before RemoveAt, so the test really
                            // asks whether the list is now empty.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingUnselect handler through its own helper and cookie.
        /// </summary>
        public void add_DrawingUnselect(_CgkImageViewEvents_DrawingUnselectEventHandler DrawingUnselectDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // remove_DrawingUnselect later finds this helper only through this field.
                Helper.m_DrawingUnselectDelegate = DrawingUnselectDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one DrawingUnselect subscription by delegate equality; a call with no helpers
        /// attached returns at once.
        /// </summary>
        public void remove_DrawingUnselect(_CgkImageViewEvents_DrawingUnselectEventHandler DrawingUnselectDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingUnselectDelegate != null && Helper.m_DrawingUnselectDelegate.Equals((DrawingUnselectDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Example: DrawingUnselect, DrawingSelect and Click handlers give cnt
                            // 3, so the connection stays after this removal.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingRemove handler; the first handler of any kind triggers the lookup in
        /// Init.
        /// </summary>
        public void add_DrawingRemove(_CgkImageViewEvents_DrawingRemoveEventHandler DrawingRemoveDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // This field is the only thing that marks the helper as a DrawingRemove
                // subscription.
                Helper.m_DrawingRemoveDelegate = DrawingRemoveDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first DrawingRemove helper whose delegate matches; no others are touched.
        /// </summary>
        public void remove_DrawingRemove(_CgkImageViewEvents_DrawingRemoveEventHandler DrawingRemoveDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingRemoveDelegate != null && Helper.m_DrawingRemoveDelegate.Equals((DrawingRemoveDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Releasing is tied to the list becoming empty, not to the last
                            // DrawingRemove handler going.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DrawingDoubleClick handler; each subscription costs one Advise call on the
        /// source.
        /// </summary>
        public void add_DrawingDoubleClick(_CgkImageViewEvents_DrawingDoubleClickEventHandler DrawingDoubleClickDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // Only this field is set; a DrawingDoubleClick helper never matches in another
                // event's remove_ method.
                Helper.m_DrawingDoubleClickDelegate = DrawingDoubleClickDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the earliest DrawingDoubleClick subscription equal to the argument, with one
        /// Unadvise call.
        /// </summary>
        public void remove_DrawingDoubleClick(_CgkImageViewEvents_DrawingDoubleClickEventHandler DrawingDoubleClickDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_DrawingDoubleClickDelegate != null && Helper.m_DrawingDoubleClickDelegate.Equals((DrawingDoubleClickDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // If this was the last helper, the connection point is released and
                            // the list discarded; otherwise both remain.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a Pipette handler on its own connection, creating the connection point first
        /// if needed.
        /// </summary>
        public void add_Pipette(_CgkImageViewEvents_PipetteEventHandler PipetteDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // The Pipette field is the one remove_Pipette tests against null and compares.
                Helper.m_PipetteDelegate = PipetteDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches one Pipette subscription; when none is equal to the argument, the loop runs to
        /// cnt and nothing changes.
        /// </summary>
        public void remove_Pipette(_CgkImageViewEvents_PipetteEventHandler PipetteDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_PipetteDelegate != null && Helper.m_PipetteDelegate.Equals((PipetteDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Example: a Pipette handler as the sole helper gives cnt 1 and
                            // releases the connection point.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a KeyUp handler; like all add_ methods, it grows the shared list by exactly
        /// one entry.
        /// </summary>
        public void add_KeyUp(_CgkImageViewEvents_KeyUpEventHandler KeyUpDelegate)
        {
            _CgkImageViewEvents_SinkHelper Helper;
            int dwCookie;

            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                Helper = new _CgkImageViewEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(Helper, out dwCookie);
                Helper.m_dwCookie = dwCookie;
                // Only the KeyUp field is set, so remove_KeyUp is the only method that can detach
                // this helper.
                Helper.m_KeyUpDelegate = KeyUpDelegate;
                this.m_aEventSinkHelpers.Add(Helper);
            }
        }

        /// <summary>
        /// Detaches the first KeyUp subscription equal to the argument and unadvises its cookie.
        /// </summary>
        public void remove_KeyUp(_CgkImageViewEvents_KeyUpEventHandler KeyUpDelegate)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _CgkImageViewEvents_SinkHelper Helper =
                            (_CgkImageViewEvents_SinkHelper)this.m_aEventSinkHelpers[i];
                        if (Helper.m_KeyUpDelegate != null && Helper.m_KeyUpDelegate.Equals((KeyUpDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(Helper.m_dwCookie);
                            // Removing the final helper of any kind releases the connection; any
                            // other helper left keeps it open.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the source. The cast throws InvalidCastException if the object does not
        /// expose IConnectionPointContainer, and no connection point is looked up until the first
        /// add_ call.
        /// </summary>
        public _CgkImageViewEvents_EventProvider(Object objSource)
        {
            this.m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)objSource;
        }

        /// <summary>
        /// Does not walk the helper list or call Unadvise itself; it invokes Finalize through
        /// reflection and then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            // The MethodInfo comes from Object, but Invoke dispatches virtually, so the most
            // derived Finalize of this instance runs.
            typeof(Object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            // After that explicit run, SuppressFinalize keeps the garbage collector from
            // finalizing the object a second time.
            GC.SuppressFinalize(this);
        }
    }
}
