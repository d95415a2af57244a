namespace BELRAVEL.Interop
{
	public class DispId
	{
		// DISPID_ values now based on OLEs ambient list
		public const int DISPID_BACKCOLOR	= -501;
		public const int DISPID_BORDERSTYLE	= -504;

		public const int DISPID_AMBIENT_BACKCOLOR = -701;
	}
}
