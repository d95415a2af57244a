/*
 * COM-visible, read-only view of a user: login name, user ID, group name and ID, full name and
 * e-mail.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Information about a Livelink user.
	/// </summary>
	[Guid("E648D083-4638-4778-8C10-ADE1D908E595")]
	[ComVisible(true)]
	public interface ILapiUserInfo
	{
		string	s_uiUsername { get; }
		int	i_uiUserId { get; }
		string	s_uiGroupname { get; }
		int	i_uiGroupId { get; }
		string	s_uiFullname { get; }
		string	s_uiEmail { get; }
	}
}
