namespace BELRAVEL
{
	/// <summary>
	/// The flags of IRunningObjectTable.Register (objidl.h).
	/// </summary>
	internal enum ROTFLAGS
	{
		ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1,
		ROTFLAGS_ALLOWANYCLIENT = 0x2
	}
}
