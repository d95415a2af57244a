using System;

namespace AlraVia.Cafe.Views
{
	/// <summary>
    /// EventArgs class used to tell CafeListViews what has chnaged in the list.
	/// </summary>
    public class CafeListViewUpdateEventArgs
	{
        #region Fields

        /// <summary>
        /// Set once in the constructor and never changed, so one instance always describes a single
        /// kind of change.
        /// </summary>
        private ChangeType changeType;
        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="CafeListViewUpdateEventArgs"/>
        /// </summary>
        /// <param name="changeType">The type of change</param>
		public CafeListViewUpdateEventArgs(ChangeType changeType)
		{
			// Any ChangeType value is stored as given; only the three enum members are meaningful
			// to listeners.
			this.changeType=changeType;
		}

		#endregion

        #region Properties
        /// <summary>
        /// Proerty indicating the type of change
        /// </summary>
        public ChangeType TypeOfChange
        {
            get { return changeType; }
        }
        #endregion

        /// <summary>
        /// This class defines an enumeration that represents the type of change
        /// at he dataModel level. Since this class only defines a few types not all
        /// types of changes can be represented
        /// </summary>
        public enum ChangeType
        {
            /// <summary>
            /// One or more items were added
            /// </summary>
            ItemsAdded,
            /// <summary>
            /// One or more items were removed
            /// </summary>
            ItemsRemoved,
            /// <summary>
            /// One or more items were updated
            /// </summary>
            ItemsUpdated
        }
    };

}
