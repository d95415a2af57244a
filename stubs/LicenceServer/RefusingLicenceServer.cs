// Stand-in for the licence manager's COM server. It offers the connection point container that
// the interop's event provider asks for, and refuses every connection: Advise fails with
// CONNECT_E_CANNOTCONNECT, so no client is ever served by it.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace LicenceServer
{
	public class RefusingLicenceServer : IConnectionPointContainer
	{
		const int CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);
		const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			throw new COMException("The licence server refuses the connection.", CONNECT_E_CANNOTCONNECT);
		}

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			ppCP = new RefusingConnectionPoint(riid, this);
		}

		class RefusingConnectionPoint : IConnectionPoint
		{
			readonly Guid iid;
			readonly IConnectionPointContainer container;

			public RefusingConnectionPoint(Guid iid, IConnectionPointContainer container)
			{
				this.iid = iid;
				this.container = container;
			}

			public void GetConnectionInterface(out Guid pIID)
			{
				pIID = iid;
			}

			public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
			{
				ppCPC = container;
			}

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				throw new COMException("The licence server refuses the connection.", CONNECT_E_CANNOTCONNECT);
			}

			public void Unadvise(int dwCookie)
			{
				throw new COMException("No such connection.", CONNECT_E_NOCONNECTION);
			}

			public void EnumConnections(out IEnumConnections ppEnum)
			{
				throw new COMException("The licence server refuses the connection.", CONNECT_E_CANNOTCONNECT);
			}
		}
	}
}
