using System;

namespace AlraVia.Cafe.Exceptions
{
	[Flags]
	public enum CafeExceptionOptions
	{
		None = 0x0,
		UseMessageFromOutermostException = 0x1,
		LogIt = 0x2,
		InnerExceptionIsServerException = 0x4
	}
}
