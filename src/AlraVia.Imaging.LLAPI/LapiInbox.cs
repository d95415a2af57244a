using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// LLAPI Inbox responder class + all APIs.
	/// </summary>
	public class LapiInbox : LLSessionHolder
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">Other LLAPI classes use existing sessions.</param>
		public LapiInbox(LLSession session) : base(session)
		{
		}

        /// <summary>
        /// The ListInbox function will list all items in a users inbox.
        /// </summary>
        /// <returns>list of items retrieved from the inbox</returns>
        public LLRecArray ListInbox()
		{
			// Only the "INBOX" entry of the reply is used; a missing key or a value that is not a
			// record array fails here rather than returning an empty list.
			LLAssoc outputParameters = Session.Execute("ListInbox");
			return (LLRecArray)outputParameters["INBOX"];
		}
	}
}
