using System;
using System.Text.RegularExpressions;

namespace DrabeTix.Rules.OcrNorm.OCRFormat
{
	using System;

	/// <summary>
	/// Summary description for Amount.
	/// </summary>
	public class Amount : IOcrFormatRule
	{
		/// <summary>
		/// 0 after a successful or empty parse, -1 otherwise. FormatAmount sets it on every call.
		/// </summary>
		private int inputIsValid;
		private string message;

		public Amount()
		{
		}

		/// <summary> Returns a message on invalid format</summary>
		/// <returns></returns>
		public string Message
		{
			get{return this.message;}

		}		

		/// <summary> Verifies and corrects OCd "amounts" and formats then in</summary>
		/// <returns>
		/// The formatted amount, or the input if it cannot be interpreted.
		/// Status afterwards: 
		///		0 = all ok, 
		///		-1 = input is not valid, or missing input
		/// </returns>
		public string Interpret(string Value)
		{ 
			// FormatAmount sets Status to -1 before anything can throw. An exception therefore
			// leaves Status at -1 and returns the input unchanged, e.g. for null input at the
			// first Replace.
			try
			{
				string result = FormatAmount(Value);
				return result;
			}
			catch
			{
				this.message = "?";
				return Value;
			}
		}

		public void Reset()
		{
		}


		/// <summary>Gets a value that can be used to indicate if the input is valid or not.</summary>
		public int Status
		{
			get{return this.inputIsValid;}
		}

		/// <summary> returns true if the input matches the given regex.</summary>
		/// <returns></returns>
		private bool MatchRegex(string s, string regexpression)
		{
			Regex rgx = new Regex(regexpression);
			Match mat = rgx.Match(s);
			return mat.Success; 
		}

		/// <summary> Checks an string containing an amount and formats it in a correct way.</summary>
		/// <returns></returns>
		private string FormatAmount(string inAmount)
		{
			inputIsValid = -1;		// invalid input
			message = "?";
			string formattedAmount = "";

			string workamount = inAmount;

			// Empty input is accepted and gives "" with Status 0.
			if(workamount == "")
			{
				inputIsValid = 0;
				message = "";
				return "";
			}

			// change all invalid input to valid
			workamount = workamount.Replace("EUR","");
			// Longer patterns must go first. With ",-" first, "12,--" would become "12,00-", and
			// the trailing minus would make it negative.
			workamount = workamount.Replace(",--",",00");
			workamount = workamount.Replace(".--",".00");
			workamount = workamount.Replace(",-",",00");
			workamount = workamount.Replace(".-",",00");
			workamount = workamount.Replace(":--",".00");
			workamount = workamount.Replace(":-",",00");
			workamount = workamount.Replace("$","");
			// Upper-case letters are read as digits, e.g. "1S.OO" becomes "15.00". "EUR" has
			// already been removed, so its letters are not touched.
			workamount = workamount.Replace("ß","8");
			workamount = workamount.Replace("S","5");
			workamount = workamount.Replace("O","0");
			workamount = workamount.Replace("\t","");
			workamount = workamount.Replace("' ","'");
			workamount = workamount.Replace(" '","'");
			workamount = workamount.Replace(" .",".");

			// Drops one trailing '.' or '?'. If the replacements emptied the string, e.g. for "$",
			// Substring throws here and Interpret returns the input.
			if(workamount.Substring(workamount.Length-1,1)=="." || workamount.Substring(workamount.Length-1,1)=="?") 
				workamount =  workamount.Substring(0,workamount.Length-1);

			workamount = workamount.Trim();

			workamount = TrimNonDigits(workamount);

			//still missing characters?
			if(workamount.Length<3)
			{
				inputIsValid = -1;	// invalid input
				message = "?";
				return inAmount;
			}


			// get mod substring "-"
			if(workamount.Substring(workamount.Length-1,1)==")" && workamount.Substring(0,1)=="(")
			{
				workamount = workamount.Substring(1,workamount.Length-2);
				formattedAmount = "-";
			}
			// A leading or trailing '-' also marks it negative. Every '-' is then removed,
			// including interior ones.
			if(  workamount.Substring(0,1)=="-" ||  workamount.LastIndexOf("-") == workamount.Length - 1 ) 
				formattedAmount = "-";

			workamount = workamount.Replace("-","");

			// 3 following chars empty? ==> xxx285 94 => xxx285.94
			if(workamount.Length>2 && workamount.Substring(workamount.Length - 3,1)==" " )
				workamount = workamount.Substring(0, workamount.Length - 3) +  "."  + workamount.Substring(workamount.Length - 2);

			// remove thousands separators, e.g. 8.458,72 into 8458,72
			workamount = Regex.Replace(workamount, @"(\d)[,\. ](?=\d{3}\D)", "$1");	

			// add . in xxxxxx285=> zzzzz2.85
			if( workamount.Length>2 && MatchRegex(workamount,"^[0-9]*$")) 
				workamount = workamount.Substring( 0, workamount.Length - 2) + "."  + workamount.Substring(workamount.Length - 2);

			// From here the string must end in a separator and two cents digits. A digits-only
			// input was split above, so "100" arrives as "1.00".
			string amount;
			string cents;
			// A bare ".50" or ",50" means zero units: "0.50".
			if( MatchRegex(workamount,"^[,\\.][0-9]{2}$")) 
			{
				amount = "0";
				cents = workamount.Substring(1, workamount.Length - 1);
			}
			else 
			{
				// Otherwise it needs at least one amount digit, a separator and two cents digits,
				// so "1.5" is rejected.
				if(workamount.Length<4)
				{
					inputIsValid = -1;	// invalid input
					message = "?";
					return inAmount;
				}

				// cut last 3 chars "C,CC", separate into amount and the rest
				amount = workamount.Substring(0, workamount.Length - 3);
				cents = workamount.Substring(workamount.Length - 2);

				// the separator before the cents must be "." "," or ":"
				if(workamount.Substring(workamount.Length - 3,1)!="." && workamount.Substring(workamount.Length - 3,1)!="," && workamount.Substring(workamount.Length - 3,1)!=":")
				{
					inputIsValid = -1;	// invalid input
					message = "?";
					return inAmount;
				}

				//eliminate any "." "," "'"
				amount = amount.Replace(".","");
				amount = amount.Replace(",","");
				amount = amount.Replace("'","");
			}

			// ok now it is xxx.xx		
			if(!MatchRegex(amount+"."+cents ,"^[0-9]*\\.[0-9]{2}$"))
			{
				inputIsValid = -1;	// invalid input
				message = "?";
				return inAmount;
			}

			inputIsValid = 0;
			return formattedAmount + amount + "." + cents;
		}

		/// <summary> TrimNonDigits removes all non DigitCharecters from the end and beginning of a string</summary>
		/// <returns></returns>
		private string TrimNonDigits(string workamount)
		{
			// The start may keep '-', '(' or '.', so ".50" and "(12.50)" survive. The end keeps
			// '-' or ')' but not '.'. Without any digit or sign, "" is returned, e.g. "ab 12,50 x"
			// gives "12,50" and "abc" gives "".
			int i;

			for(i=0; i<workamount.Length;i++)
			{
				if(Char.IsDigit(workamount[i])||workamount[i]=='-'||workamount[i]=='('|| workamount[i]=='.')
					break;
			}

			int j;
			for(j=workamount.Length-1;j>=0;j--)
			{
				if(Char.IsDigit(workamount[j])||workamount[j]=='-'||workamount[j]==')')
					break;
			}
		 
			if(j >=i)
				return(workamount.Substring(i,j-i+1));
			else
				return("");
		}

	}
}
