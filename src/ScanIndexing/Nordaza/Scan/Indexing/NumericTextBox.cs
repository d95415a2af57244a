using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Eine TextBox, die Werte eines numerischen Typs (derzeit 64.1) aufnimmt.
	/// </summary>
	public class NumericTextBox : System.Windows.Forms.TextBox
	{
		#region Enumerations
		///<summary>numerische basic flag</summary>
		public enum Numeric
		{
			///<summary>decimal con basic flags</summary>
			Decimal			= 0,
			///<summary>integer con basic flags</summary>
			Integer			= 1,
			///<summary>integer without a sign</summary>
			PositiveInteger	= 2
		}

		#endregion

		#region Beep system

		public enum BeepType
		{
			SimpleBeep = -1,
			// Standard system sounds, as configured in the Sound section of the Control Panel. 		
			IconAsterisk = 0x00000040, 
			IconExclamation = 0x00000030, 
			IconHand = 0x00000010, 
			IconQuestion = 0x00000020,
			Ok = 0x00000000, 
		}

		[DllImport("user32.dll")]
		protected static extern bool MessageBeep( BeepType beepType);

		#endregion

		#region Members
		protected const int WM_CHAR = 0x0102;
		protected const int WM_PASTE = 0x0302;
		protected Numeric m_numericType;
		protected bool m_bExtendedKey;
		#endregion

		/// <summary>
		/// Erstellt eine neue TextBox, mit der Maßgabe, daß der Benutzer nur Integer-Werte
		/// eingeben kann.
		/// </summary>
		public NumericTextBox()
		{
			m_numericType = Numeric.Integer;
		}

		/// <summary>
		/// Erstellt eine neue TextBox, die numerisch ist und nur Werte des Typs <c>numericType</c>
		/// aufnimmt.
		/// </summary>
		/// <param name="numericType">der Typ der Werte, die durch diese TextBox abgedeckt werden</param>
		public NumericTextBox( Numeric numericType)
		{
			m_numericType = numericType;
		}

		#region Numeric stuff
		/// <summary>
		/// Gibt den Basistyp der Werte zurück, die diese TextBox aufnehmen kann
		/// </summary>
		public Numeric NumericType
		{
			get
			{
				return m_numericType;
			}
		}

		/// <summary>
		/// Filters typed and pasted input so the text holds only digits, a negative sign and, for
		/// Decimal, one decimal separator.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if( m.Msg == WM_PASTE)
			{
				// das einzufügende sübbele ich um alle Stellen, die keine Zahlen oder das NegativeSymbol
				// sind
				base.WndProc(ref m);
				// The paste is applied first and the whole text is cleaned afterwards. In Decimal
				// mode the first decimal separator is kept, so a pasted "-1.5" stays "-1.5".
				Regex re = new Regex("\\D");
				string tempStr = re.Replace(this.Text, "");
				int decPos = this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				if (m_numericType == Numeric.Decimal && decPos != -1)
					tempStr = re.Replace(this.Text.Substring(0, decPos), "") + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + re.Replace(this.Text.Substring(decPos), "");
				string sign = "";
				// A sign found anywhere in the text is moved to the front, so "12-3" becomes
				// "-123".
				if (this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NegativeSign) != -1)
					sign = NumberFormatInfo.CurrentInfo.NegativeSign;
				this.Text = sign + tempStr;
				
				// Beeps when nothing numeric remains after the paste.
				if (this.Text.Length == 0)
					MessageBeep(BeepType.IconExclamation);
				return;
			}
			else if( m.Msg == WM_CHAR && !m_bExtendedKey)
			{
				char ch = (char)((int)m.WParam);

				// negatives Vorzeichen darf noch nicht in der Box eingegeben worden sein und muß ganz vorne
				// in der Zelle stehen.
				if (m_numericType != Numeric.PositiveInteger &&
					(this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NegativeSign) == -1) &&
					this.SelectionStart == 0 && 
					NumberFormatInfo.CurrentInfo.NegativeSign.IndexOf(ch) != -1)
				{
					base.WndProc (ref m);
					return;
				}

				// the real char, check is ok
				if(Char.IsNumber(ch))
				{
					base.WndProc (ref m);
					return;
				}
				// 64.1 dezimal?
				else if((m_numericType == Numeric.Decimal) &&
					(this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)==-1) &&
					(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.IndexOf(ch) != -1) &&
					(this.SelectionStart > 0))
				{
					base.WndProc (ref m);
					return;
				}

				// if no number char, drop message and sound alert
				MessageBeep(BeepType.IconExclamation);
			
				return;
			}
			else
				base.WndProc (ref m);
		}
		#endregion

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Set on each key press and read by WndProc for the following WM_CHAR.
			m_bExtendedKey = e.Control || e.Alt || e.KeyCode == Keys.Back;
			base.OnKeyDown (e);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// NumericTextBox
			// 
			this.SuspendLayout();
			this.Leave += new System.EventHandler(this.NumericTextBox_Leave);
			this.ResumeLayout(false);

		}
		#endregion

		private void NumericTextBox_Leave(object sender, System.EventArgs e)
		{
		
		}
	}
}
