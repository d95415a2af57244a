using System;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// A point of the protocol: 16-bit coordinates, written as "(x,y)".
	/// </summary>
	[Serializable]
	public struct Point
	{
		public short X;
		public short Y;

		public Point(short x, short y)
		{
			X = x;
			Y = y;
		}

		public override string ToString()
		{
			return "(" + X + "," + Y + ")";
		}
	}
}
