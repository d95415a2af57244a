using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using System;
using System.Windows.Forms;


namespace AlraVia.Cafe.UndoBack {
    /// <summary>
    /// The navigation history item.
    /// </summary>
    public class NavigationHistoryItem {
        /// <summary>
        /// The SelectOpenEvent.
        /// </summary>
        private SelectOpenEvent selectOpenEvent;

        /// <summary>
        /// The SelectEvent.
        /// </summary>
        private SelectEvent selectEvent;

        /// <summary>
        /// The TabSelectEvent.
        /// </summary>
        private TabSelectEvent tabSelectEvent;

        /// <summary>
        /// The creation time.
        /// </summary>
        private DateTime creationTime = DateTime.Now;

        /// <summary>
        /// Creates a new instance of the <c>NavigationHistoryItem</c> class.
        /// </summary>
        public NavigationHistoryItem() {
        }

        /// <summary>
        /// Creates a new instance of the <c>NavigationHistoryItem</c> class.
        /// </summary>
        /// <param name="selectOpenEvent">The SelectOpenEvent object.</param>
        public NavigationHistoryItem(SelectOpenEvent selectOpenEvent) {
            this.selectOpenEvent = selectOpenEvent;
        }

        /// <summary>
        /// Creates a new instance of the <c>NavigationHistoryItem</c> class.
        /// </summary>
        /// <param name="selectOpenEvent">The SelectOpenEvent object.</param>
        /// <param name="selectEvent">The SelectEvent object.</param>
        public NavigationHistoryItem(SelectOpenEvent selectOpenEvent, SelectEvent selectEvent) {
            this.selectOpenEvent = selectOpenEvent;
            this.selectEvent = selectEvent;
        }

        /// <summary>
        /// Creates a new instance of the <c>NavigationHistoryItem</c> class.
        /// </summary>
        /// <param name="tabSelectEvent">The TabSelectEvent object.</param>
        public NavigationHistoryItem(TabSelectEvent tabSelectEvent) {
            this.tabSelectEvent = tabSelectEvent;
        }

        /// <summary>
        /// Gets & sets the SelectOpenEvent.
        /// </summary>
        public SelectOpenEvent SelectOpenEvent {
            get {
                return selectOpenEvent;
            }
            set {
                selectOpenEvent = value;
            }
        }

        /// <summary>
        /// Gets & sets the SelectEvent.
        /// </summary>
        public SelectEvent SelectEvent {
            get {
                return selectEvent;
            }
            set {
                selectEvent = value;
            }
        }

        /// <summary>   
        /// Gets & sets the TabSelectEvent.
        /// </summary>
        public TabSelectEvent TabSelectEvent {
            get {
                return tabSelectEvent;
            }
            set {
                tabSelectEvent = value;
            }
        }

        /// <summary>
        /// Gets the creation time.
        /// </summary>
        public DateTime CreationTime {
            get {
                return creationTime;
            }
        }

        /// <summary>
        /// Sends the containing events to the controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void Send(IController controller) {
            // Events are sent in order: open, then select, then tab activation, because each later
            // step may rely on the state left by the one before.
            try {
                if (selectOpenEvent != null) {
                    controller.ProcessAppEvent(selectOpenEvent);
                }

                if (selectEvent != null) {
                    controller.ProcessAppEvent(selectEvent);
                }

                if (tabSelectEvent != null) {
                    // The tab is activated directly on its area instead of through the controller.
                    tabSelectEvent.Area.ActiveView = tabSelectEvent.Tab;
                }
            }
            catch(NavigationException e) {
                // A navigation failure is reported to the user as a message event; the events
                // after the failing one are not sent.
                controller.ProcessAppEvent(new MessageEvent(this, e.Message, MessageEventType.UserError));
            }
        }
    }

}
