using System;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>An update of an item's attributes that the server refused.</summary>
	public class MossUpdateFailedExecption : Exception
	{
		public MossUpdateFailedExecption(string message) : base(message) { }
	}
}
