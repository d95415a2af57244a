/*
 * Holds four switches for the levels of recognised text to draw: lines, words, words within lines
 * and characters. Every set raises PropertyChanged with the property's name, even when the value
 * is unchanged. Only line drawing is on by default.
 */
using System.ComponentModel;

namespace BELRAVEL.Diagnostics
{
	internal class ResultDiagnosticsOptions : INotifyPropertyChanged {
		

		public bool DrawLines
		{
			get => this.drawLines;
			set
			{
				this.drawLines = value;
				// The null-conditional call lets the value be set while nothing is subscribed.
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrawLines)));
			}
		}

		public bool DrawWords
		{
			get => this.drawWords;
			set
			{
				this.drawWords = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrawWords)));
			}
		}

		public bool DrawLineWords
		{
			get => this.drawLineWords;
			set
			{
				this.drawLineWords = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrawLineWords)));
			}
		}

		public bool DrawCharacters
		{
			get => this.drawCharacters;
			set
			{
				this.drawCharacters = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrawCharacters)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private bool drawLines = true;
		private bool drawLineWords = false;
		private bool drawCharacters = false;
		private bool drawWords = false;
	}
}
