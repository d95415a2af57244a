/*
 * Builds a JPEG 2000 encoder whose compression rate is looked up from the configured color
 * compression value; the static table maps 0, 25, 50, 75 and 100 to rates 100, 10, 5, 3 and 1.
 */
using System;
using System.Collections;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for EncodeJpeg2000Default.
	/// </summary>
	public class EncodeJpeg2000Default : XImaging.EncodeJpeg2000
	{
		static  EncodeJpeg2000Default()
		{
			s_TickMap = new Hashtable();
			s_TickMap[0] = 100;
			s_TickMap[25] = 10;
			s_TickMap[50] = 5;
			s_TickMap[75] = 3;
			s_TickMap[100] = 1;
		}

		public EncodeJpeg2000Default(IExportConfig config)
		{
			try
			{
				// Any other value, such as 60, finds no entry, so unboxing the null result throws
				// and the catch falls back to rate 100.
				base.CompressionRate = (int) s_TickMap[config.CompressionColor];
			}
			catch (Exception)
			{
				base.CompressionRate = 100;
			}
		}

		static private Hashtable s_TickMap;
	}
}
