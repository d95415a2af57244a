/*
 * Carries the session and the document id of a sample to open, as fired by ArtResult's sample link
 * through Sample.Open.
 */
using System;

namespace DrabeTix.ArtClient.Events
{
	public class SampleDataEventArgs : EventArgs
	{
		private ISession session;

		private int documentId;

		public ISession Session
		{
			get
			{
				return session;
			}
		}

		public int DocumentId
		{
			get
			{
				return documentId;
			}
		}

		public SampleDataEventArgs(ISession session, int documentId)
		{
			this.session = session;
			this.documentId = documentId;
		}
	}
}
