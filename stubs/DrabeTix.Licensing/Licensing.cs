// Stand-in for the suite's licence manager library (licence tickets and volume licences): the
// licence manager is outside code. It always refuses: a ticket read back is never valid, and
// every licence feature answers that it has no volume (-1).
using System;

namespace DrabeTix.Licensing.Ticket
{
	/// <summary>A licence ticket that a batch carries; the stand-in issues none that is valid.</summary>
	public class LicenseTicket
	{
		public string Serialize()
		{
			return string.Empty;
		}

		/// <summary>No ticket is valid here.</summary>
		public static LicenseTicket Deserialize(string text)
		{
			return null;
		}
	}
}

namespace DrabeTixLicensing
{
	/// <summary>The licence manager's volume licences.</summary>
	public interface ILicense
	{
		/// <summary>Takes count units of a feature; the volume left, or -1 when the feature is not licensed or used up.</summary>
		int TryDecrease(string featureName, int count);
	}

	/// <summary>The licence manager: no feature is licensed.</summary>
	public class LicenseProvider : ILicense
	{
		public int TryDecrease(string featureName, int count)
		{
			return -1;
		}
	}
}
