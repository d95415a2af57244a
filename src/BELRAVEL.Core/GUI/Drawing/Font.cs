/*
 * Supplies caption and message fonts taken from the system, plus a helper that measures text size.
 * The two public static fonts are built once, when the class is first used. Each asks Windows for
 * the non-client metrics through SystemParametersInfo and takes the face name from the matching
 * LOGFONT, while the point sizes are fixed in code. MeasureString lazily creates one hidden
 * TextBox and its Graphics, keeps them in static fields and reuses them on later calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
namespace BELRAVEL.GUI.Drawing
{
	using FontDrawingPoint = System.Drawing.Point;
	public class Font
	{
		#region sub classes
        /// <summary>
        /// Mirrors the Win32 LOGFONT layout. CharSet.Auto with ByValTStr of 32 characters marshals
        /// lfFaceName as a fixed inline buffer of the platform's character type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet= CharSet.Auto)]
		private struct LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
			public string lfFaceName;
		}

#pragma warning disable 169
		/// <summary>
		/// Field order must match the Win32 NONCLIENTMETRICS structure exactly, since
		/// SystemParametersInfo fills it by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		private struct NONCLIENTMETRICS
		{
			public int cbSize;
			public int iBorderWidth;
			public int iScrollWidth;
			public int iScrollHeight;
			public int iCaptionWidth;
			public int iCaptionHeight;
			public LOGFONT lfCaptionFont;
			public int iSmCaptionWidth;
			public int iSmCaptionHeight;
			public LOGFONT lfSmCaptionFont;
			public int iMenuWidth;
			public int iMenuHeight;
			public LOGFONT lfMenuFont;
			public LOGFONT lfStatusFont;
			public LOGFONT lfMessageFont;
		}
#pragma warning restore 169

		#endregion //sub classes

		#region public members
		/// <summary>
		/// These initialisers run on first use of the class; if font creation throws, the field
		/// stays null.
		/// </summary>
		public static System.Drawing.Font Caption = GetCaptionFont();
		public static System.Drawing.Font Message = GetMessageFont();

		private static System.Drawing.Font GetCaptionFont()
		{
			NONCLIENTMETRICS nc = new NONCLIENTMETRICS();
			// cbSize must hold the marshalled size before the call, so Windows knows which
			// structure layout it is filling.
			nc.cbSize = Marshal.SizeOf(typeof(NONCLIENTMETRICS));
		    try
		    {
                // Tahoma is used when the system call fails; only the face name comes from the
                // system, while the 9.75 point size is fixed.
                string faceName = "Tahoma";
                if (SystemParametersInfo(SPI_GETNONCLIENTMETRICS, nc.cbSize, ref nc, 0))
                {
                    faceName = nc.lfCaptionFont.lfFaceName;
                }

			    return new System.Drawing.Font(faceName, 9.75f, FontStyle.Regular,
			        GraphicsUnit.Point, 0);
		    }
		    catch (Exception)
		    {
		    }
		    return null;
		}

		private static System.Drawing.Font GetMessageFont()
		{
			NONCLIENTMETRICS nc = new NONCLIENTMETRICS();
			nc.cbSize = Marshal.SizeOf(typeof(NONCLIENTMETRICS));
            try
            {
                string faceName = "Tahoma";
                if (SystemParametersInfo(SPI_GETNONCLIENTMETRICS, nc.cbSize, ref nc, 0))
                {
                    faceName = nc.lfMessageFont.lfFaceName;
                }

                // The message font uses the system message face at a fixed 8.25 points.
                return new System.Drawing.Font(faceName, 8.25f, FontStyle.Regular,
                    GraphicsUnit.Point, 0);
            }
            catch (Exception)
            {
            }
            return null;
		}
		#endregion //public members

		#region private members
        private static TextBox measureControl;
		private static Graphics measureGraphics;
		private const int SPI_GETNONCLIENTMETRICS = 0x0029;
		private const int LF_FACESIZE = 32;

		[DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern bool SystemParametersInfo(int uiAction, int uiParam, ref NONCLIENTMETRICS ncMetrics, int fWinIni);
		#endregion //private members
		#region public static methods
		/// <summary>
		/// Measures str as drawn with font, wrapping at maxWidth pixels, and rounds each dimension
		/// up; for example, 10.2 by 13.1 becomes 11 by 14.
		/// </summary>
		public static System.Drawing.Size MeasureString(string str, System.Drawing.Font font, int maxWidth)
		{
			if(measureControl == null)
			{
				measureControl = new TextBox();
			}

			if(measureGraphics == null)
			{
				// Created once from the hidden control and then shared by all later calls.
				measureGraphics = measureControl.CreateGraphics();
			}

			SizeF resultF = measureGraphics.MeasureString(str, font, maxWidth);
			Size resultI = new Size((int)Math.Ceiling(resultF.Width), (int)Math.Ceiling(resultF.Height));
			
			return resultI;
		}
		#endregion //public static methods
	}
}
