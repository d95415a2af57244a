/*
 * Maps an OCR-read currency name, code or symbol to a currency code, and records in Status and
 * Message whether that worked. Interpret passes the text, together with the culture set through
 * cultureString, to FormatCurrency. FormatCurrency strips dots, commas, spaces, apostrophes and
 * question marks, upper-cases the rest and tries a fixed switch of common spellings first. Only
 * when no case label matches does it consult the isoCodes table the constructor fills: by key with
 * and without dots, then by accepting text that already equals one of the table's codes. Status
 * and Message describe only the most recent call.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Rules.OcrNorm.OCRFormat
{
	using System;

	/// <summary>
	/// Summary description for Currency.
	/// </summary>
	public class Currency : IOcrFormatRule
	{
		/// <summary>
		/// Culture tag consulted only for the inputs "F", "FRS" and "KR". It is compared with
		/// exact, case-sensitive equality, so "de-ch" does not count as Swiss. Left at the empty
		/// string, "F" gives FRF and "KR" gives DKK.
		/// </summary>
		string m_culture = "";
		/// <summary>
		/// 0 after a recognised value and -1 after a failure; set on every FormatCurrency call and
		/// read through Status.
		/// </summary>
		private int inputIsValid;
		/// <summary>
		/// Empty after success and "?" after failure; read through Message.
		/// </summary>
		private string message;
		/// <summary>
		/// Lookup from normalised currency names and symbols to codes, used only when no case label
		/// in FormatCurrency matches. Several keys may share one code (e.g. "YEN" and "JAPANESEYEN"
		/// both give JPY), and its values also serve as the set of codes accepted as they stand.
		/// </summary>
		Dictionary<string,string> isoCodes = new Dictionary<string, string>();
		/// <summary>
		/// Dictionary.Add throws ArgumentException on a repeated key, so a duplicate added in this
		/// list makes the constructor itself fail and no Currency can be created.
		/// </summary>
		public Currency()
		{
			// Name keys are written the way FormatCurrency normalises input: upper case with words
			// run together. For example, "United Arab Emirates dirham" becomes
			// UNITEDARABEMIRATESDIRHAM; parentheses and slashes in a key are not stripped and must
			// appear in the input.
			isoCodes.Add("UAEDIRHAM","AED");
			isoCodes.Add("UNITEDARABEMIRATESDIRHAM","AED");
			isoCodes.Add("AFGHANAFGHANI","AFN");
			isoCodes.Add("LEK","ALL");
			isoCodes.Add("ALBANIANLEK","ALL");
			isoCodes.Add("ARMENIANDRAM","AMD");
			isoCodes.Add("NETHERLANDSANTILLEANGUILDER","ANG");
			isoCodes.Add("ANGOLANKWANZA","AOA");
			isoCodes.Add("ARGENTINEPESO","ARS");
			isoCodes.Add("AUSTRALIANDOLLAR","AUD");
			isoCodes.Add("ARUBANFLORIN","AWG");
			isoCodes.Add("AZERBAIJANIANMANAT","AZM");
			isoCodes.Add("AZERBAIJANIMANAT","AZN");
			isoCodes.Add("BOSNIAANDHERZEGOVINACONVERTIBLEMARK","BAM");
			isoCodes.Add("BARBADOSDOLLAR","BBD");
			isoCodes.Add("BANGLADESHITAKA","BDT");
			isoCodes.Add("LEV","BGL");
			isoCodes.Add("BULGARIANLEV","BGN");
			isoCodes.Add("BAHRAINIDINAR","BHD");
			isoCodes.Add("BURUNDIANFRANC","BIF");
			isoCodes.Add("BERMUDIANDOLLAR(CUSTOMARILYKNOWNASBERMUDADOLLAR)","BMD");
			isoCodes.Add("BRUNEIDOLLAR","BND");
			isoCodes.Add("BOLIVIANO","BOB");
			isoCodes.Add("BOLIVIANMVDOL(FUNDSCODE)","BOV");
			isoCodes.Add("BRAZILIANREAL","BRL");
			isoCodes.Add("BAHAMIANDOLLAR","BSD");
			isoCodes.Add("BHUTANESENGULTRUM","BTN");
			isoCodes.Add("BOTSWANAPULA","BWP");
			isoCodes.Add("BELARUSSIANRUBLE","BYB");
			isoCodes.Add("BELARUSIANRUBLE","BYR");
			isoCodes.Add("BELIZEDOLLAR","BZD");
			isoCodes.Add("CANADIANDOLLAR","CAD");
			isoCodes.Add("CONGOLESEFRANC","CDF");
			isoCodes.Add("WIREURO(COMPLEMENTARYCURRENCY)","CHE");
			isoCodes.Add("SWISSFRANC","CHF");
			isoCodes.Add("WIRFRANC(COMPLEMENTARYCURRENCY)","CHW");
			isoCodes.Add("UNIDADDEFOMENTO(FUNDSCODE)","CLF");
			isoCodes.Add("CHILEANPESO","CLP");
			isoCodes.Add("YUANRENMINBI","CNY");
			isoCodes.Add("CHINESEYUAN","CNY");
			isoCodes.Add("COLOMBIANPESO","COP");
			isoCodes.Add("UNIDADDEVALORREAL","COU");
			isoCodes.Add("COSTARICANCOLON","CRC");
			isoCodes.Add("CUBANCONVERTIBLEPESO","CUC");
			isoCodes.Add("CUBANPESO","CUP");
			isoCodes.Add("CAPEVERDEESCUDO","CVE");
			isoCodes.Add("CZECHKORUNA","CZK");
			isoCodes.Add("DJIBOUTIANFRANC","DJF");
			isoCodes.Add("DANISHKRONE","DKK");
			isoCodes.Add("DOMINICANPESO","DOP");
			isoCodes.Add("ALGERIANDINAR","DZD");
			isoCodes.Add("KROON","EEK");
			isoCodes.Add("EGYPTIANPOUND","EGP");
			isoCodes.Add("ERITREANNAKFA","ERN");
			isoCodes.Add("ETHIOPIANBIRR","ETB");
			isoCodes.Add("EURO","EUR");
			isoCodes.Add("FIJIDOLLAR","FJD");
			isoCodes.Add("FALKLANDISLANDSPOUND","FKP");
			isoCodes.Add("POUNDSTERLING","GBP");
			isoCodes.Add("LARI","GEL");
			isoCodes.Add("GEORGIANLARI","GEL");
			isoCodes.Add("GHANAIANCEDI","GHS");
			isoCodes.Add("GIBRALTARPOUND","GIP");
			isoCodes.Add("GAMBIANDALASI","GMD");
			isoCodes.Add("GUINEANFRANC","GNF");
			isoCodes.Add("QUETZAL","GTQ");
			isoCodes.Add("GUATEMALANQUETZAL","GTQ");
			isoCodes.Add("GUYANESEDOLLAR","GYD");
			isoCodes.Add("HONGKONGDOLLAR","HKD");
			isoCodes.Add("LEMPIRA","HNL");
			isoCodes.Add("HONDURANLEMPIRA","HNL");
			isoCodes.Add("CROATIANKUNA","HRK");
			isoCodes.Add("HAITIANGOURDE","HTG");
			isoCodes.Add("FORINT","HUF");
			isoCodes.Add("HUNGARIANFORINT","HUF");
			isoCodes.Add("RUPIAH","IDR");
			isoCodes.Add("INDONESIANRUPIAH","IDR");
			isoCodes.Add("NEWISRAELISHEQEL","ILS");
			isoCodes.Add("ISRAELINEWSHEQEL","ILS");
			isoCodes.Add("INDIANRUPEE","INR");
			isoCodes.Add("IRAQIDINAR","IQD");
			isoCodes.Add("IRANIANRIAL","IRR");
			isoCodes.Add("ICELANDKRONA","ISK");
			isoCodes.Add("ICELANDICKRÓNA","ISK");
			isoCodes.Add("JAMAICANDOLLAR","JMD");
			isoCodes.Add("JORDANIANDINAR","JOD");
			isoCodes.Add("YEN","JPY");
			isoCodes.Add("JAPANESEYEN","JPY");
			isoCodes.Add("KENYANSHILLING","KES");
			isoCodes.Add("SOM","KGS");
			isoCodes.Add("KYRGYZSTANISOM","KGS");
			isoCodes.Add("CAMBODIANRIEL","KHR");
			isoCodes.Add("COMOROFRANC","KMF");
			isoCodes.Add("NORTHKOREANWON","KPW");
			isoCodes.Add("WON","KRW");
			isoCodes.Add("SOUTHKOREANWON","KRW");
			isoCodes.Add("KUWAITIDINAR","KWD");
			isoCodes.Add("CAYMANISLANDSDOLLAR","KYD");
			isoCodes.Add("TENGE","KZT");
			isoCodes.Add("KAZAKHSTANITENGE","KZT");
			isoCodes.Add("LAOKIP","LAK");
			isoCodes.Add("LEBANESEPOUND","LBP");
			isoCodes.Add("SRILANKARUPEE","LKR");
			isoCodes.Add("LIBERIANDOLLAR","LRD");
			isoCodes.Add("LESOTHOLOTI","LSL");
			isoCodes.Add("LITHUANIANLITUS","LTL");
			isoCodes.Add("LITHUANIANLITAS","LTL");
			isoCodes.Add("LATVIANLATS","LVL");
			isoCodes.Add("LIBYANDINAR","LYD");
			isoCodes.Add("MOROCCANDIRHAM","MAD");
			isoCodes.Add("MOLDOVANLEU","MDL");
			isoCodes.Add("MALAGASYARIARY","MGA");
			isoCodes.Add("DENAR","MKD");
			isoCodes.Add("MACEDONIANDENAR","MKD");
			isoCodes.Add("MYANMAKYAT","MMK");
			isoCodes.Add("TUGRIK","MNT");
			isoCodes.Add("MONGOLIANTUGRIK","MNT");
			isoCodes.Add("PATACA","MOP");
			isoCodes.Add("MACANESEPATACA","MOP");
			isoCodes.Add("MAURITANIANOUGUIYA","MRO");
			isoCodes.Add("MAURITIANRUPEE","MUR");
			isoCodes.Add("RUFIYAA","MVR");
			isoCodes.Add("MALDIVIANRUFIYAA","MVR");
			isoCodes.Add("MALAWIANKWACHA","MWK");
			isoCodes.Add("MEXICANPESO","MXN");
			isoCodes.Add("MEXICANUNIDADDEINVERSION(UDI)(FUNDSCODE)","MXV");
			isoCodes.Add("MALAYSIANRINGGIT","MYR");
			isoCodes.Add("MOZAMBICANMETICAL","MZN");
			isoCodes.Add("NAMIBIANDOLLAR","NAD");
			isoCodes.Add("NIGERIANNAIRA","NGN");
			isoCodes.Add("CORDOBAORO","NIO");
			isoCodes.Add("NORWEGIANKRONE","NOK");
			isoCodes.Add("NEPALESERUPEE","NPR");
			isoCodes.Add("NEWZEALANDDOLLAR","NZD");
			isoCodes.Add("RIALOMANI","OMR");
			isoCodes.Add("OMANIRIAL","OMR");
			isoCodes.Add("BALBOA","PAB");
			isoCodes.Add("PANAMANIANBALBOA","PAB");
			isoCodes.Add("NUEVOSOL","PEN");
			isoCodes.Add("PERUVIANNUEVOSOL","PEN");
			isoCodes.Add("PAPUANEWGUINEANKINA","PGK");
			isoCodes.Add("PHILIPPINEPESO","PHP");
			isoCodes.Add("PAKISTANRUPEE","PKR");
			isoCodes.Add("PAKISTANIRUPEE","PKR");
			isoCodes.Add("ZLOTY","PLN");
			isoCodes.Add("POLISHZLOTY","PLN");
			isoCodes.Add("GUARANI","PYG");
			isoCodes.Add("PARAGUAYANGUARANÍ","PYG");
			isoCodes.Add("QATARIRIAL","QAR");
			isoCodes.Add("LEU","ROL");
			isoCodes.Add("ROMANIANNEWLEU","RON");
			isoCodes.Add("SERBIANDINAR","RSD");
			isoCodes.Add("RUSSIANROUBLE","RUB");
			isoCodes.Add("RUSSIANRUBLE","RUR");
			isoCodes.Add("RWANDANFRANC","RWF");
			isoCodes.Add("SAUDIRIYAL","SAR");
			isoCodes.Add("SOLOMONISLANDSDOLLAR","SBD");
			isoCodes.Add("SEYCHELLESRUPEE","SCR");
			isoCodes.Add("SUDANESEPOUND","SDG");
			isoCodes.Add("SWEDISHKRONA","SEK");
			isoCodes.Add("SWEDISHKRONA/KRONOR","SEK");
			isoCodes.Add("SINGAPOREDOLLAR","SGD");
			isoCodes.Add("SAINTHELENAPOUND","SHP");
			isoCodes.Add("TOLAR","SIT");
			isoCodes.Add("SLOVAKKORUNA","SKK");
			isoCodes.Add("SIERRALEONEANLEONE","SLL");
			isoCodes.Add("SOMALISHILLING","SOS");
			isoCodes.Add("SURINAMESEDOLLAR","SRD");
			isoCodes.Add("SÃOTOMÉANDPRÍNCIPEDOBRA","STD");
			isoCodes.Add("SYRIANPOUND","SYP");
			isoCodes.Add("LILANGENI","SZL");
			isoCodes.Add("BAHT","THB");
			isoCodes.Add("THAIBAHT","THB");
			isoCodes.Add("TAJIKISTANISOMONI","TJS");
			isoCodes.Add("TURKMENISTANIMANAT","TMT");
			isoCodes.Add("TUNISIANDINAR","TND");
			isoCodes.Add("TONGANPA´ANGA","TOP");
			isoCodes.Add("TURKISHLIRA","TRY");
			isoCodes.Add("TRINIDADANDTOBAGODOLLAR","TTD");
			isoCodes.Add("NEWTAIWANDOLLAR","TWD");
			isoCodes.Add("TANZANIANSHILLING","TZS");
			isoCodes.Add("HRYVNIA","UAH");
			isoCodes.Add("UKRAINIANHRYVNIA","UAH");
			isoCodes.Add("UGANDANSHILLING","UGX");
			isoCodes.Add("UNITEDSTATESDOLLAR","USD");
			isoCodes.Add("URUGUAYPESOENUNIDADESINDEXADAS(URUIURUI)(FUNDSCODE)","UYI");
			isoCodes.Add("PESOURUGUAYO","UYU");
			isoCodes.Add("URUGUAYANPESO","UYU");
			isoCodes.Add("UZBEKISTANSUM","UZS");
			isoCodes.Add("UZBEKISTANSOM","UZS");
			isoCodes.Add("BOLIVAR","VEB");
			isoCodes.Add("VENEZUELANBOLÍVARFUERTE","VEF");
			isoCodes.Add("DONG","VND");
			isoCodes.Add("VIETNAMESEDONG","VND");
			isoCodes.Add("VANUATUVATU","VUV");
			isoCodes.Add("SAMOANTALA","WST");
			isoCodes.Add("CFAFRANCBEAC","XAF");
			isoCodes.Add("YEMENIRIAL","YER");
			isoCodes.Add("YUGOSLAVIANNEWDINAR","YUN");
			isoCodes.Add("RAND","ZAR");
			isoCodes.Add("SOUTHAFRICANRAND","ZAR");
			isoCodes.Add("ZAMBIANKWACHA","ZMK");
			isoCodes.Add("ZIMBABWEDOLLAR","ZWL");

			// Symbol and abbreviation keys. A key is reachable in the form FormatCurrency
			// produces: upper case, without '.', ',', space, apostrophe or '?'; a key with a dot,
			// such as "BS.", also as the input in upper case without spaces. A case label in
			// FormatCurrency with the same text wins over the key here, e.g. "F", "L", "€" and
			// "£".
			isoCodes.Add("₱","PHP");
			isoCodes.Add("£","GBP");
			isoCodes.Add("₡","CRC");
			isoCodes.Add("₦","NGN");
			isoCodes.Add("€","EUR");
			isoCodes.Add("B$","BSD");
			isoCodes.Add("B./","PAB");
			isoCodes.Add("BDS$","BBD");
			isoCodes.Add("BR","BYB");
			isoCodes.Add("BS","VEB");
			isoCodes.Add("BS.","BOB");
			isoCodes.Add("C$","NIO");
			isoCodes.Add("Col$","COP");
			isoCodes.Add("DIN.","RSD");
			isoCodes.Add("EC$","XCD");
			isoCodes.Add("ESC","CVE");
			isoCodes.Add("F","CDF");
			isoCodes.Add("FG","GNF");
			isoCodes.Add("FR.","CHF");
			isoCodes.Add("FT","HUF");
			isoCodes.Add("G","HTG");
			isoCodes.Add("J$","JMD");
			isoCodes.Add("Kč","CZK");
			isoCodes.Add("KM","BAM");
			isoCodes.Add("KN","HRK");		
			isoCodes.Add("KSH","KES");
			isoCodes.Add("L","HNL");
			isoCodes.Add("LS","LVL");
			isoCodes.Add("LT","LTL");
			isoCodes.Add("MTN","MZM");
			isoCodes.Add("N$","NAD");
			isoCodes.Add("NZ$","NZD");
			isoCodes.Add("Q","GTQ");
			isoCodes.Add("R$","BRL");
			isoCodes.Add("RD$","DOP");
			isoCodes.Add("RM","MYR");
			isoCodes.Add("Rs","MUR");
			isoCodes.Add("S$","SGD");
			isoCodes.Add("S/.","PEN");
			isoCodes.Add("SR","SCR");
			isoCodes.Add("T","KZT");
			isoCodes.Add("YTL","TRY");
		}


		/// <summary>
		/// Set this before Interpret when the culture should decide "F", "FRS" or "KR"; the field
		/// is read on each call.
		/// </summary>
		public string cultureString 
		{
			get{return this.m_culture;}
			set{this.m_culture = value;}
		}

		/// <summary> Returns a message on invalid format</summary>
		/// <returns></returns>
		public string Message
		{
			get{return this.message;}

		}		

		/// <summary> Verifies and corrects OCd currencies and returns their ISO code</summary>
		/// <returns>
		/// The ISO code, or the input if it cannot be interpreted.
		/// Status afterwards: 
		///		0 = all ok, 
		///		-1 = input is not valid
		/// </returns>
		public string Interpret(string Value)
		{ 
			// FormatCurrency catches its own exceptions, so a null Value comes back as null with
			// Status -1 instead of reaching the catch below.
			try
			{
				string result = FormatCurrency(Value, m_culture);
				return result;
			}
			catch
			{
				// Unlike FormatCurrency's failure path, this returns the empty string rather than
				// the input, and it does not set Status.
				this.message = "?";
				return "";
			}
		}

		/// <summary>
		/// Nothing to clear: Status and Message are overwritten at the start of every
		/// FormatCurrency call.
		/// </summary>
		public void Reset()
		{
		}


		/// <summary>Gets a value that can be used to indicate if the input is valid or not.</summary>
		public int Status
		{
			// Reflects only the most recent Interpret call.
			get{return this.inputIsValid;}
		}

		/// <summary>
		/// Returns a code for val, or val itself on failure. The switch handles common spellings
		/// and uses culture only for ambiguous ones; everything else falls to the isoCodes lookup
		/// in the default branch.
		/// </summary>
		private string FormatCurrency(string val, string culture)
		{
			
			try
			{

				// Success is assumed up front; only the unmatched path and the exception path set
				// -1 and "?".
				inputIsValid = 0;
				message = "";
				string string2 = val;

				// For example, "U.S. Dollars" becomes "USDollars" here and USDOLLARS after
				// upper-casing, which a case label maps to USD.
				string2 = string2.Replace(".","");
				string2 = string2.Replace(",","");
				string2 = string2.Replace(" ","");
				string2 = string2.Replace("'","");
				string2 = string2.Replace("?","");
				// Upper-casing makes matching case-insensitive, both for the labels and for the
				// isoCodes keys written in capitals.
				string2 = string2.ToUpper();

				// C# picks a case by value, not by position, so default, though written first,
				// runs only when none of the labels below equals string2.
				switch(string2)
				{
					default:
						// Keys with a dot, such as "BS." for the boliviano, are tried before the
						// dot is lost, since "BS" is the bolivar's key.
						string withDots = val.Replace(" ","").ToUpper();
						// E.g. "Bs." gives withDots "BS." and returns BOB, while "Bs" gives "BS"
						// and reaches VEB through string2 below.
						if(isoCodes.ContainsKey(withDots))
							return(isoCodes[withDots]);
						// The stripped form is tried as a key next, e.g. "Swiss franc" to
						// SWISSFRANC and CHF. Failing that, a string2 that already equals one of
						// the table's codes, such as "jpy" to JPY, is returned as it stands;
						// ContainsValue scans every entry.
						if(isoCodes.ContainsKey(string2))					
							return(isoCodes[string2].ToString());
						else if(isoCodes.ContainsValue(string2))					
							return(string2);
						else
						{
							// Nothing matched, e.g. "1.234 EUR" becomes 1234EUR. An empty input
							// also ends here, since "" is neither a key nor a code. The unmodified
							// input is handed back.
							inputIsValid = -1;
							message = "?";
							return(val);
			
						}

					// A bare dollar sign gives US dollars; prefixed forms such as "B$" or "NZ$"
					// match no label and reach the table.
					case "$":
						return("USD");

					case "£":
						return("GBP");

					case "€":
						return("EUR");

					// Spellings that begin with the euro sign in place of E, singular or plural,
					// both give EUR.
					case "€URO":
						return("EUR");

					case "€UROS":
						return("EUR");

					case "CAD":
						return("CAD");

					case "CHF":
						return("CHF");

					// DDK, DK, DKK and DKR all give DKK.
					case "DDK":
						return("DKK");

					case "DK":
						return("DKK");

					case "DKK":
						return("DKK");

					case "DKR":
						return("DKK");

					case "E":
						return("EUR");

					case "EU":
						return("EUR");

					case "EUR":
						return("EUR");

					case "EURO":
						return("EUR");

					case "EUROS":
						return("EUR");

					// Falls through with FRS: both give CHF only for the exact cultures CH, de-CH,
					// fr-CH and it-CH, and FRF for every other culture, including the default
					// empty one.
					case "F":
					case "FRS":
						if(culture == "CH" ||culture == "de-CH" ||culture == "fr-CH" ||culture == "it-CH")
							return("CHF");
						else
							return("FRF");	

					case "FF":
						return("FRF");

					case "FFR":
						return("FRF");

					// Unlike F and FRS, FR gives CHF whatever the culture, so "Fr." and "FR." end
					// here before the table's "FR." key is tried.
					case "FR":
						return("CHF");

					case "FRANCFRANCAIS":
						return("FRF");

					case "FRANCS":
						return("FRF");

					case "FRANKEN":
						return("CHF");

					case "FRF":
						return("FRF");

					case "GBP":
						return("GBP");

					// ITA, ITL, L, LIRE, LIRAITALIANA and LIT all give LIT, so the table's "L" key
					// for HNL is never reached.
					case "ITA":												
						return("LIT");

					case "ITL":												
						return("LIT");

					// Gives SEK only for culture sv-SE or SE, and DKK for every other value,
					// including the default empty string.
					case "KR":
						if(culture == "sv-SE" ||culture == "SE")
							return("SEK");
						else
							return("DKK");

					case "KRONER":
						return("DKK");

					case "KRONOR":
						return("SEK");

					case "L":
						return("LIT");

					case "LIRAITALIANA":
						return("LIT");

					case "LIRE":
						return("LIT");

					case "LIT":
						return("LIT");

					case "LTL":
						return("LTL");

					case "MYR":
						return("MYR");
						

					case "NOK":
						return("NOK");

					case "POUNDSSTERLING":
						return("GBP");

					case "SCHWEIZERFRANKEN":
						return("CHF");

					case "SE":
						return("SEK");

					case "SEK":
						return("SEK");

					case "SFR":
						return("CHF");

					case "STERLING":
						return("GBP");

					case "TWD":
						return("TWD");	
						
					case "US$":
						return("USD");

					case "USD":
						return("USD");

					case "USDOLLAR":
						return("USD");

					case "USDOLLARS":
						return("USD");

					// A doubled reading of code and name, e.g. "USD US Dollars", normalises to
					// this label and still gives USD.
					case "USDUSDOLLARS":
						return("USD");

				}

			}
			catch
			{
	        	// Any exception during normalisation or lookup, such as the NullReferenceException
	        	// from a null val, marks the input invalid and returns it unchanged.
	        	inputIsValid = -1;
				message = "?";
				return(val);
			}
		}

}
}
