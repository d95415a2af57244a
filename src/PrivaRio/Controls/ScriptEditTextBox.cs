using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// This Control provides a MultiLine Textbox with Syntax Highlighting.
	/// </summary>
	public class ScriptEditTextBox : RichTextBox
	{
		#region Construction & Destruction

		public ScriptEditTextBox()
		{
			InitializeComponent();

			// Provide Tabstops, normally thrown away
			AcceptsTab = true;
		}

		~ScriptEditTextBox()
		{
			// Dispose the font
			Font.Dispose();
		}
		#endregion

		#region Public & Protected

		/// <summary>
		/// Suppression of Painting until all highlights are set.
		/// Then again Painting is getting started.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// The WM_PAINT message gets only thrown away when preventing the 
			// call to the base class.
			if (m.Msg == WM_PAINT)
			{
				if (_Paint)
				{
					// Redirect to base class
					base.WndProc (ref m);
				}
				else
				{
					// Returning before base.WndProc discards this paint request, so the
					// intermediate selections and colours are not drawn.
					m.Result = System.IntPtr.Zero;
					return;
				}
			}
			else
			{
				base.WndProc (ref m);
			}
		}

		/// <summary>
		/// Gets or sets the text and highlights its syntax.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			// RichTextBox keeps line breaks as "\n", so the value is compared with "\r\n" folded
			// to "\n"; an unchanged text is neither reloaded nor re-highlighted.
			set
			{
				// Check whether this is a new Text
				if ( !isHighlighted || base.Text != value )
				{
					// Normalize line feeds for the comparison
					string text = value.Replace("\r\n", "\n");

					// compare again
					if(base.Text != text)
					{
						// populating must be set before base.Text, so the TextChanged this raises
						// only clears isHighlighted instead of highlighting a single line.
						populating			= true;
						base.Text			= value;
						_Paint				= false;
						SyntaxHighlightAll	();
						// Set after SyntaxHighlightAll, because the TextChanged handler cleared it
						// while populating.
						isHighlighted		= true;
						_Paint				= true;
						populating			= false;
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the script language of this text box.
		/// </summary>
		public ScriptSyntaxReader.Language ScriptLanguage
		{
			get
			{
				return scriptLanguage;
			}
			set
			{
				// Stores the value and rebuilds the syntax reader for that language.
				scriptLanguage = value;
				syntaxReader = new ScriptSyntaxReader(scriptLanguage);
				isHighlighted = false;
			}
		}

		/// <summary>
		/// This method should be invoked when possible to update the
		/// Syntax Highlight after the Text is changed.
		/// </summary>
		public void UpdateControl()
		{
			// Check if highlighting should be done
			if(!isHighlighted)
			{
				// isHighlighted starts false and is cleared again whenever Text is set while
				// populating; painting is held off until the whole text is recoloured.
				_Paint = false;
				// Update the highlighting of the whole text
				SyntaxHighlightAll();
				isHighlighted = true;
				_Paint = true;
			}
		}

		/// <summary>
		/// This method parses the header line to fetch the function name its type and its parameters.
		/// </summary>
		public bool ParseHeader (ref string header, ref string name, ref string[] parameters)
		{
            // The header must be the first tokens after any line feeds, e.g. "function f(a, b)"
            // gives header "function", name "f" and parameters {"a", "b"}.
            int tokens = ParseLine (Text);

			// Current token index
			int count = 0;

			// Please provide beginning at firts charakter, leading line feeds are abandoned.
            while(count < tokens && buffer[count].Word == "\n")
				count++;

			// Header, name, "(" and ")" need at least four tokens.
			if ( tokens - count < 4 )
				return false;

			// Either Function or Sub
            header = buffer[count++].Word;

			// Parse its name
            name = buffer[count++].Word;

			// Check forleading bracked
			if(buffer[count++].Word != "(")
				return false;

			// Fetch its arguments
			System.Collections.Specialized.StringCollection ar = new StringCollection ();
			bool bad = false;

			// An empty list "()" yields a zero-length parameters array.
			if(buffer[count].Word != ")")
			{
				do
				{
					// Fetch next argument
                    ar.Add(buffer[count++].Word);

					// Check if already at end
					if (tokens <= count)
					{
						// End reached before closing bracked
						bad = true;
						break;
					}
					else
					{
						// Is it closing bracked
						if (buffer[count].Word == ")")
							break;
					}

					// Collect seperator
					if (buffer[count++].Word != ",")
					{
						// only allowed is "," in between
						bad= true;
						// Arguments must alternate with ","; e.g. "(a b)" fails here.
						break;
					}

				} while ( !bad && tokens > count );
			}

			// Check if everything stood well
			if ( !bad )
			{
				// parameters is assigned only on success; on false the caller's array is left as
				// it was, though header and name may already be overwritten.
				parameters	= new string [ar.Count];
				for( int i=0; i<ar.Count; i++ )
					parameters[i] = ar[i];
			}

			return bad == false;
		}
		#endregion

		#region Private and helper classes

		private const short WM_PAINT = 0x0F;

		/// <summary>
		/// Static, so it is shared by every ScriptEditTextBox: while any instance highlights,
		/// WM_PAINT is dropped for all of them.
		/// </summary>
		private static bool _Paint = true;

		private ScriptSyntaxReader syntaxReader;
		private bool populating;
		private bool isHighlighted;
		private ScriptSyntaxReader.Language scriptLanguage = ScriptSyntaxReader.Language.JScript;
		private System.Drawing.Color colorComment = System.Drawing.Color.Green;
		/// <summary>
		/// Only the first n entries, n being what ParseLine returned, belong to the latest parse.
		/// </summary>
		private WordAndPosition[] buffer = new WordAndPosition[1024];

		/// <summary>
		/// Initializes the values of the control.
		/// </summary>
		private void InitializeComponent()
		{
			// Choose a font like a monospaced font
			Font				= new Font(FontFamily.GenericMonospace, Control.DefaultFont.Size);
  
			// Instanciate the Syntax Reader
			syntaxReader		= new ScriptSyntaxReader(ScriptLanguage);

			// do this last
			TextChanged			+= new EventHandler(ScriptEditTextBox_TextChanged);
		}

		/// <summary>
		/// Quotes take precedence over functions, functions over keywords; anything else is black.
		/// </summary>
		private System.Drawing.Color LookupColor(string s)
		{
			System.Drawing.Color c = System.Drawing.Color.Black;

			// Check type of token
			if(syntaxReader.IsQuote(s))
			{
				// Quotes in Red
				c = System.Drawing.Color.Red;
			}
			else if (syntaxReader.IsFunction(s))
			{
				// Functions in DarkRed
				c = System.Drawing.Color.DarkRed;
			}
			else if (syntaxReader.IsKeyword(s))
			{
				// Keywords in Blue
				c = System.Drawing.Color.Blue;
			}

			return c;
		}

		/// <summary>
		/// This method splits a text string into words and stores each word
		/// with its position and length in the internal buffer.
		/// <param name="s">Text to parse</param>
		/// <returns>Number of words found</returns>
		/// </summary>
		private int ParseLine ( string s )
		{
			// Provide buffer for words
            buffer.Initialize ();

			// and a reset counter
			int counter = 0;

			// and a regular expression
			Regex r = new Regex ( @"\w+|[^A-Za-z0-9_ \f\t\v]", RegexOptions.IgnoreCase|RegexOptions.Compiled );
			// \w+ yields whole words; every other character except space, \f, \t and \v becomes
			// its own token, so "\n", "\r", quotes, "/" and "*" are single tokens the highlighters
			// and ParseHeader rely on.
			for ( Match m = r.Match (s); m.Success; m = m.NextMatch() )
			{
				// Buffer full, enlarge it
				if(counter >= buffer.Length)
					ResizeBuffer();

                buffer[counter].Word	= m.Value;
                buffer[counter].Position		= m.Index;
                buffer[counter].Length	= m.Length;

				// Adjust counter
				counter++;
			}

			// Return number we got
			return counter;
		}

		/// <summary>
		/// This method resized the internal word and position buffer
		/// </summary>
		private void ResizeBuffer()
		{
			// Bar to resize
			int resizeTo	= 1024;
			// Grows by 1024 slots each time, e.g. 1024 -> 2048 -> 3072; existing entries are
			// copied across.
			int newSize		= buffer.Length + resizeTo;

			// Provide new buff
            WordAndPosition [] helper = new WordAndPosition [newSize];

			// Copy
			for(int i=0; i<buffer.Length; i++)
			{
                helper[i].Word	    = buffer[i].Word;
                helper[i].Position	= buffer[i].Position;
                helper[i].Length	= buffer[i].Length;
			}

			// Set new buffer
            buffer = helper;
		}
		
		/// <summary>
		/// This method checks whether Text[pos] is located in a multiline comment.
		/// </summary>
		private bool IsMultiBlockComment(int pos)
		{
			if(pos > 0)
			{   
				// Loof for multiline comment startr
				for(int i=pos; i>0; i--)
				{
					// check whether we got a lead with this
					if (Text[i-1] == '/' && Text[i] == '*')
						return true;   
					else if (Text[i-1] == '*' && Text[i] == '/')
						return false;  
				}
			}
			   
			// None found
			return false;
		}

		/// <summary>
		/// This method does the actual Syntax Highlighting of the
		/// line on which the cursor is currently positioned.
		/// </summary>
		private void SyntaxHighlightCurrentLine()
		{
			// current highlighting
			int currPos			= SelectionStart;
			int currLen			= SelectionLength;

			// Get the line we need to highlight
			int startPos		= currPos;

			// Line bounds are the nearest "\n" on each side; endPos stops before the "\n" itself.
			while (startPos > 0 &&  Text[startPos-1] != '\n')
				startPos--;

			int endPos			= currPos;

			while (endPos < Text.Length && Text[endPos] != '\n')
				endPos++;

			// Build string
			string curLine		= Text.Substring(startPos, endPos-startPos);

			// Keep track about last processed word
            string lastWord     = "";

			// Tokens in line
            int tokens          = ParseLine ( curLine );

			// We need to keep track of quotes and their begin
            bool inQuote        = false;

			// Get going through all words in Buffer
            for(int word = 0; word<tokens; word++)
			{
				// Select current parsed word
                WordAndPosition wStruct	= buffer[word];
				// Quote state starts afresh at the line start; only "//" comments and strings
				// within this line are recognised here.
				bool checkQuote		= false;

				// Check if we are inside a qoute but not if the last token was the beginning of the qoute
				if(inQuote == true && syntaxReader.IsQuote(wStruct.Word))
				{
					inQuote			= false;
					checkQuote		= true;
				}

				// Check for comment
				if(inQuote == false && wStruct.Word == "/" && lastWord == "/")
				{
					// Comment beginnings at last "/"
					int commentBegins		= wStruct.Position-1;
					int commentEnds			= endPos;

					// Search for end of comment
					while(wStruct.Word != "\n" && word < tokens)
						wStruct = buffer[word++];

					// goto previous buffer
					word--;
					commentEnds	= endPos;

					// Token positions are relative to curLine, so startPos converts them back; the
					// comment is coloured from the first "/" to the line end.
					Select(commentBegins + startPos, commentEnds-(commentBegins + startPos));
					SelectionColor = colorComment;
				}
				else if(inQuote == false)
				{
					// Lookup Colors
					System.Drawing.Color wordColor = LookupColor(wStruct.Word);

					Select(wStruct.Position + startPos, wStruct.Length);
					SelectionColor = wordColor;
				}
				else 
				{
					System.Drawing.Color wordColor = LookupColor("\"");

					Select(wStruct.Position + startPos, wStruct.Length);
					SelectionColor = wordColor;
				}

				// Set back quote when it was not the beginning of the string
				if(checkQuote == false && inQuote == false && syntaxReader.IsQuote(wStruct.Word))
				{	
					inQuote = true;
				}

				// Remember last word to check comment 
				lastWord = wStruct.Word;
			}

			// Restore the selection
			if (currPos >= 0)
			{
				// The Select calls above moved the caret; the user's selection is put back.
				this.Select(currPos, currLen);
			}
		}


		/// <summary>
		/// This method does the actual Syntax Highlighting of the
		/// text box.
		/// </summary>
		private void SyntaxHighlightAll()
		{
			// Set flag to true to notify handlers
			populating			= true;
			
			// current highlighting
			int currPos			= SelectionStart;
			int currLen			= SelectionLength;

			// Tokens in text
			int tokens			= ParseLine ( Text );
	
			// Keep track about last processed word
			string lastWord		= "";
	
			// Quotes
			bool inQuote		= false;
			bool inBlockComment	= false;

			// Get going through all words in Buffer
			for(int word=0; word<tokens; word++)
			{
				// Select current parsed word
				WordAndPosition wStruct	= buffer[word];
				bool checkQuote		= false;
				bool checkBlock		= false;

				// Check if we are inside a qoute but not if the last token was the beginning of the qoute
				if(inQuote == true && syntaxReader.IsQuote(wStruct.Word) && lastWord != @"\")
				{
					// Reached only when the quote is not preceded by a "\" token, so in "a\"b" the
					// middle quote stays inside the string.
					inQuote		= false;
					checkQuote	= true;
				}

				if(inBlockComment == true && wStruct.Word == "/" && lastWord == "*")
				{
					inBlockComment = false;
					// checkBlock keeps the closing "/" comment-coloured below, after
					// inBlockComment is already false.
					checkBlock		= true;
				}

				// Check for comment
				if(inBlockComment)
				{
					// Comment Color
					Select(wStruct.Position, wStruct.Length);
					SelectionColor = colorComment;
				}
				else if(inQuote == false && wStruct.Word == "/" && lastWord == "/")
				{
					// Comment beginnings at last "/"
					int commentBegins	= wStruct.Position-1;
					int commentEnds		= word;

					// Search for end of comment
					while(wStruct.Word != "\n" && word < tokens)
						wStruct = buffer[word++];

					// goto previous buffer
					word--;
					// The comment ends at the position of the "\n" token, so the line break itself
					// is not coloured.
					commentEnds	= wStruct.Position;
				
					Select(commentBegins, commentEnds-commentBegins);
					SelectionColor = colorComment;
				}
				else if(inQuote == false)
				{
					// Lookup Colors
					System.Drawing.Color wordColor = LookupColor(wStruct.Word);

					Select(wStruct.Position, wStruct.Length);
					SelectionColor = wordColor;
				}
				else 
				{
					System.Drawing.Color wordColor = LookupColor("\"");

					Select(wStruct.Position, wStruct.Length);
					SelectionColor = wordColor;
				}

				// Set back quote when it was not the beginning of the string
				if(checkQuote == false && inQuote == false && inBlockComment == false && syntaxReader.IsQuote(wStruct.Word))
				{	
					inQuote = true;
				}

				// Check for Comment
				if(inBlockComment == false)
				{
					if(checkBlock == true)
					{
						Select(wStruct.Position, wStruct.Length);
						SelectionColor = colorComment;				
					}
					else if(wStruct.Word == "*" && lastWord == "/")
					{
						inBlockComment = true;
						Select(wStruct.Position-1, wStruct.Length+1);
						SelectionColor = colorComment;
					}
				}

				// Remember last word to check comment 
				lastWord = wStruct.Word;
			}

			// Restore the selection
			if (currPos >= 0)
			{
				this.Select(currPos, currLen);
			}

			// Reset Flags
			populating = false;
		}

		/// <summary>
		/// TextChanged Event Handler.  
		/// Highlights the current line, or marks the text as not highlighted while populating.
		/// </summary>
		private void ScriptEditTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Text set through the Text property arrives here with populating true; ordinary
			// typing recolours only the caret's line.
			if(!populating)
			{
				// Do Update
				_Paint = false;
				SyntaxHighlightCurrentLine();
				_Paint = true;
			}
			else
			{
				// Notify next Text set
				isHighlighted = false;
			}
		}

		#endregion

		#region Helper

        /// <summary>
        /// This nested structure associates each word with a position
        /// </summary>
        struct WordAndPosition
        {
            public string Word;
            public int Position;
            public int Length;
        }

		#endregion
	}	
}
