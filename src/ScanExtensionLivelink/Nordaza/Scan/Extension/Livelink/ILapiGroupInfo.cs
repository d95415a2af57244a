/*
 * COM-visible, read-only pair of a group's name and integer ID.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	[Guid("247EF38F-911C-45bc-B163-3479851964A5")]
	[ComVisible(true)]
	public interface ILapiGroupInfo
	{
		string	s_GroupName { get; }
		int	i_GroupId { get; }
	}
}
