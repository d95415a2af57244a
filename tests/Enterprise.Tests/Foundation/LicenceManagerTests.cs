using System;
using System.Runtime.InteropServices;
using LICMANLib;
using LicenceServer;
using Xunit;

namespace Enterprise.Tests
{
	public class LicenceManagerTests
	{
		[Fact]
		public void RefusedLicenceServerLeavesNoTraceSinkBehind()
		{
			// The event provider is what the runtime hands out for the licence manager's events;
			// here it is bound to a licence server that refuses every connection.
			Type providerType = typeof(_ILicAdminEvents_Event).Assembly.GetType("LICMANLib._ILicAdminEvents_EventProvider");
			var events = (_ILicAdminEvents_Event)Activator.CreateInstance(providerType, new object[] { new RefusingLicenceServer() });

			Assert.Throws<COMException>(() => events.Trace += message => { });
			// The failed advise recorded no sink, so disposing has nothing to unadvise.
			((IDisposable)events).Dispose();
		}
	}
}
