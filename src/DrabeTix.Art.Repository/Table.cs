/*
 * Declares a COM-visible enum numbering four repository tables from 1 to 4.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Repository
{
	[Guid("47BF2FFD-0AB2-43c2-A061-3A085AC55B36")]
	[ComVisible(true)]
	public enum Table
	{
		Application = 1, Category = 2, Document = 3, Mandant = 4
	}
}
