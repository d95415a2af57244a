/*
 * A Windows Forms text box that limits typed and pasted input to a signed decimal, with a maximum
 * digit count (precision) and a maximum number of fractional digits (scale). Setting MaxLength
 * stores the precision and widens the control's own limit to make room for any separator or
 * leading sign. OnKeyDown flags Control, Alt and Backspace keystrokes so that WndProc passes their
 * character messages through unfiltered. WndProc checks every other typed character against the
 * sign, digit and separator rules, and checks a paste only after it has been applied, clearing the
 * text and beeping when a rule is broken.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for DecimalTextBox.
	/// </summary>
	internal class DecimalTextBox : System.Windows.Forms.TextBox
	{
		protected const int    WM_CHAR  = 0x0102;
		protected const int    WM_PASTE = 0x0302;
		private System.ComponentModel.Container components = null;
		private int m_precision;
		private int m_scale;
		protected bool m_bExtendedKey;

		public enum BeepType
		{
			SimpleBeep = -1,
			IconAsterisk = 0x00000040,
			IconExclamation = 0x00000030,
			IconHand = 0x00000010,
			IconQuestion = 0x00000020,
			Ok = 0x00000000
		}
		[ DllImport( "user32.dll" ) ] 
		protected static extern bool MessageBeep( BeepType beepType );

		public DecimalTextBox( System.ComponentModel.IContainer container )
		{
			container.Add( this );
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		public DecimalTextBox()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			// Goes through the MaxLength setter, so the precision becomes 29 digits.
			this.MaxLength = 29;
		}

		public override int MaxLength
		{
			set
			{
				// Only digits count against the stored precision. The limit given to the base
				// control also adds a separator length when a decimal separator is present, and
				// the sign length when the text starts with the negative sign.
				m_precision = (int) value;
				int sepCount = 0;
				int nSeperatorLength;
				int nNegativeLength;
				
				if ( Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) != -1 )
				{
					nSeperatorLength = NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator.Length;
					sepCount += nSeperatorLength;
				}

				if ( Text.IndexOf( NumberFormatInfo.CurrentInfo.NegativeSign ) ==  0)
				{
					nNegativeLength = NumberFormatInfo.CurrentInfo.NegativeSign.Length;
					sepCount += nNegativeLength;
				}
				// For example, with precision 5 and text "-1.5" in a culture using "." and "-",
				// sepCount is 2 and the base limit becomes 7.
				base.MaxLength = (int) value + sepCount;
			}
		}

		public virtual int DecimalScale 
		{
			get
			{
				return m_scale;
			}
			set
			{
				m_scale = value;
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DecimalTextBox
			// 
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnKeyDown( KeyEventArgs e )
		{
			// Backspace and Control or Alt shortcuts must skip the character filter, or editing
			// and clipboard shortcuts would be rejected.
			m_bExtendedKey = ( e.Control || e.Alt || e.KeyCode == Keys.Back );
			base.OnKeyDown ( e );
		}

		protected override void WndProc( ref Message m )
		{
			//catch paste commands to allow us to ignore scale and precision
			if ( m.Msg == WM_PASTE )
			{
				// The limit is widened to hold one separator and one sign before pasting, so that
				// a valid value is not cut short by the control.
				base.MaxLength = (int) m_precision + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length + NumberFormatInfo.CurrentInfo.NegativeSign.Length;
				base.WndProc( ref m );
				decimal pasteDecimal = new decimal();
				// validate format from clipboard
				if ( ! decimal.TryParse( Text,out pasteDecimal ) )
				{
					// Clears the text, restores the precision limit and beeps.
					Text = ( String.Empty );
					MaxLength = (int) m_precision;
					MessageBeep( BeepType.IconExclamation );
					return;
				}
				
				int placedByInt = Text.IndexOf( NumberFormatInfo.CurrentInfo.NegativeSign );
				
				// A negative sign anywhere other than the first position is rejected.
				if (  ( placedByInt != -1 ) && ( placedByInt != 0 ) ) 
				{
					Text = ( String.Empty );
					MaxLength = (int) m_precision;
					MessageBeep( BeepType.IconExclamation );
					return;
				}
		
				//additional check for comma leading to a scale problem
				int iidx = Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator );
				if ( iidx >= 0 )
				{

					// For example, "12.345" has its separator at index 2, so 6-2-1 gives 3
					// fractional digits, which is rejected when the scale is 2.
					if ( Text.Length - iidx - NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length > DecimalScale )
					{
						Text = ( String.Empty );
						MaxLength = (int) m_precision;
						MessageBeep( BeepType.IconExclamation );
						return;
					}
				}

				
				int charcount = 0;
				if ( placedByInt > -1 ) charcount += NumberFormatInfo.CurrentInfo.NegativeSign.Length;
				if ( iidx > -1 ) charcount += NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length;
				// For example, with precision 3, "-12.5" has length 5, which equals 3+2 and is
				// kept, while "-123.5" is cleared.
				if ( Text.Length > (int)( m_precision + charcount ) )
				{
					Text = ( String.Empty );
					MaxLength = (int) m_precision;
					MessageBeep( BeepType.IconExclamation );
					return;
				}
				MaxLength = (int) m_precision;

				// Returns without calling the base handler, because the paste has already been
				// applied.
				return;  
			}
			//additional checks for scale
			if( m.Msg == WM_CHAR && ! m_bExtendedKey )
			{
				if ( m_precision > 0 )
					MaxLength = (int)( m_precision );
				char keychar = (char) (int) m.WParam;
				// A negative sign is accepted only at the start, and only if none is present.
				if((Text.IndexOf( NumberFormatInfo.CurrentInfo.NegativeSign ) == -1 )     && (SelectionStart == 0 ) && ( NumberFormatInfo.CurrentInfo.NegativeSign.IndexOf(keychar) != -1 ))  
				{
					base.WndProc( ref m );
					return;
				}
				else if ( ( char.IsNumber(keychar) && ( SelectionStart > Text.IndexOf( NumberFormatInfo.CurrentInfo.NegativeSign ) ) ) 
					&& ( ( Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) == -1 ) || ( SelectionStart <= Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) )
					|| ( ( SelectionStart <= ( Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) + DecimalScale ) )
					&& ( Text.Length - SelectionLength - Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) - NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.Length < DecimalScale ) ) ) )
				{
					// A digit is accepted when it lies after any sign, and either it falls in the
					// integer part or the fractional part still has room. For example, with scale
					// 2, text "1.5" and the caret at 3, 3 <= 1+2 and 3-0-1-1 = 1 < 2, so it is
					// accepted.
					base.WndProc( ref m );
					return;
				}
				else if ( ( Text.IndexOf( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) == -1 ) && ( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.IndexOf(keychar) != -1 ) && SelectionStart > 0 )
				{
					// A decimal separator is accepted only once and never at the start.
					base.WndProc( ref m );
					return;
				}
				// Any other character is dropped with a beep.
				MessageBeep( BeepType.IconExclamation );
				return;
			}
			base.WndProc( ref m );
	
		}
	}
}
