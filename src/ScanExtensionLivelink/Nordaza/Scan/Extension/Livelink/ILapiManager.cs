using System;

using Nordaza.Scan.Extension;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using AlraVia.Imaging.LLAPI;

using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Gets a LAPI session by giving connection information.
	/// That means, this session manager handles the
	/// static connection.
	/// </summary>
	[Guid("6A939E4C-0B7E-410B-B8D1-2928058311B9")]
	[ComVisible(true)]
	public interface ILapiManager
	{
		/// <summary>
		/// Gets the LAPI session.
		/// </summary>
		/// <returns>the LAPI session</returns>
		ILapiSession GetSession( LLConnectInfo info );
        /// <summary>
        /// Timeout applied to connections made by this manager.
        /// </summary>
        void SetConnectionTimeOut(int connectionTimeOut);

	}
}
