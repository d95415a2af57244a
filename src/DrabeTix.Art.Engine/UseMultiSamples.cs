/*
 * Holds the options for multi-sample extraction and announces each change. Every setter stores a
 * value only when it differs from the current one, then raises PropertyChanged with that
 * property's name. ArtEngineSettings subscribes to this event and forwards the name as its own
 * change notification. ArtEngine.Initialize reads MaxUsedSamplesCount to set the number of
 * alternatives the engine extracts.
 */
using System.ComponentModel;

namespace DrabeTix.Art.Engine
{
	public class UseMultiSamples : INotifyPropertyChanged
	{
		#region Events 
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Fields
		private bool acceptAllFieldResultsEqual = true;
		private int minimalFieldResultCountForAcceptance = 1;
		private int fieldRejectThreshold = 50;
		/// <summary>
		/// ArtEngine.Initialize sets AlternativesToExtract to this value minus one, so the default
		/// of 3 requests 2 alternatives, and a value of 1 requests none.
		/// </summary>
		private int maxUsedSamplesCount = 3;
	    private bool deleteLowConfidenceInCompleteRows = false;
	    #endregion

		#region Properties

		public int MaxUsedSamplesCount
		{
			get
			{
				return maxUsedSamplesCount;
			}
			set
			{
				// Assigning the current value again raises no event, so listeners are not told of
				// changes that did not happen.
				if (maxUsedSamplesCount != value)
				{
					maxUsedSamplesCount = value;
					NotifyPropertyChanged ("MaxUsedSamplesCount");
				}
			}
		}

		public bool AcceptAllFieldResultsEqual
		{
			get
			{
				return acceptAllFieldResultsEqual;
			}
			set
			{
				if (acceptAllFieldResultsEqual != value)
				{
					acceptAllFieldResultsEqual = value;
					NotifyPropertyChanged ("AcceptAllFieldResultsEqual");
				}
			}
		}

		public int MinimalFieldResultCountForAcceptance
		{
			get
			{
				return minimalFieldResultCountForAcceptance;
			}
			set
			{
				if (minimalFieldResultCountForAcceptance != value)
				{
					minimalFieldResultCountForAcceptance = value;
					NotifyPropertyChanged ("MinimalFieldResultCountForAcceptance");
				}
			}
		}

		public int FieldRejectThreshold
		{
			get
			{
				return fieldRejectThreshold;
			}
			set
			{
				if (fieldRejectThreshold != value)
				{
					fieldRejectThreshold = value;
					NotifyPropertyChanged ("FieldRejectThreshold");
				}
			}
		}

        public bool DeleteLowConfidenceInCompleteRows
        {
            get
            {
                return deleteLowConfidenceInCompleteRows;
            }
            set
            {
                if (deleteLowConfidenceInCompleteRows != value)
                {
                    deleteLowConfidenceInCompleteRows = value;
                    NotifyPropertyChanged("DeleteLowConfidenceInCompleteRows");
                }
            }
        }
        #endregion

	    #region NotifyPropertyChanged methods

		/// <summary>
		/// Notifies of any changes on the class
		/// </summary>
		/// <param name="info"></param>
		private void NotifyPropertyChanged (string info)
		{
			// With no subscriber the event is null, and invoking it would throw
			// NullReferenceException.
			if (PropertyChanged != null)
			{
				PropertyChanged (this, new PropertyChangedEventArgs (info));
			}
		}

		#endregion

	}
}
