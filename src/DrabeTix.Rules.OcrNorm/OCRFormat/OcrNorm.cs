/*
 * Turns raw OCR text into normalized field values through small rules that share the
 * IOcrFormatRule shape of Interpret, Message, Status and Reset. The date rule cleans common
 * misreads and month or weekday words in several languages, matches the result against an ordered
 * series of patterns, checks the day and month, and writes a zero-padded dotted date. Two thin
 * wrappers fix that rule's day/month order. Other rules look a phrase up in a sorted table with an
 * edit-distance fallback, match a regular expression with an optional result template, or do a
 * plain find-and-replace.
 */
namespace DrabeTix.Rules.OcrNorm.OCRFormat
{

using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using System.Xml;


/// <summary>
/// Parsed day, month and year live in instance fields: the parsing helpers write them and
/// writeNormalizedDate reads them, so one NormalizeDate call must finish before the output is
/// built.
/// </summary>
public class Date : IOcrFormatRule {
	private int day;
	private int month;
	private int year;
	private rlDateFormat m_DateFormat;
	private rlDateOutputFormat m_DateOutputFormat;
	/// <summary>
	/// -1 while no pattern has produced a valid date, 0 once one has; Status exposes it.
	/// </summary>
	private int inputIsValid;
	/// <summary>
	/// "?" after a failed parse, empty after a successful one.
	/// </summary>
	private string message;

	public Date() {
	}
	
	public string Message {
		get {
			return message;
		}
	}

	/// <summary>
	/// If the first pass fails, it tries once more with every space removed, e.g. "1 2.03.2021"
	/// becomes "12.03.2021". When both passes fail, the spaceless input comes back unchanged. Input
	/// shorter than two characters throws inside ReplaceMonthNames and lands in the catch, which
	/// returns an empty string with Status left at -1.
	/// </summary>
	public string Interpret(string Value) {
		try {
			string NormalizedDate = NormalizeDate(Value);
			if (inputIsValid == -1) {
				NormalizedDate = NormalizeDate(Value.Replace(" ", ""));
			}
			return NormalizedDate;

		} catch {
			message = "?";
			return "";	
		}
	}
	
	/// <summary>
	/// No state needs clearing, because NormalizeDate resets message and inputIsValid at its start.
	/// </summary>
	public void Reset() {
	}
	
	public int Status {
		get {
			return inputIsValid;
		}
	}

	/// <summary>
	/// Only the exact text "DateMMDDYY" selects month-first input; anything else, null included,
	/// selects day-first. Until set, the field holds 0, which no enum member names, so checks for
	/// DateDDMMYY fail and month-first handling applies.
	/// </summary>
	public string DateFormat {
		get {
			return m_DateFormat.ToString();
		}
		set {
			if (value == "DateMMDDYY") {
				m_DateFormat = rlDateFormat.DateMMDDYY;
			} else {
				m_DateFormat = rlDateFormat.DateDDMMYY;
			}
		}
	}
	
	/// <summary>
	/// Only the exact text "DateDD_MM_YY" gives day-first output; every other value gives
	/// month-first.
	/// </summary>
	public string DateOutputFormat {
		get {
			return m_DateOutputFormat.ToString();
		}
		set {
			if (value == "DateDD_MM_YY") {
				m_DateOutputFormat = rlDateOutputFormat.DateDD_MM_YY;
			} else {
				m_DateOutputFormat = rlDateOutputFormat.DateMM_DD_YY;
			}
		}
	}

	

	/// <summary>
	/// Cleans the text, then tries patterns from the most to the least certain. Each later block
	/// runs only while inputIsValid is still negative, so the first valid interpretation wins.
	/// </summary>
	private string NormalizeDate(string inDate) {
		message = "?";
		inputIsValid = -1;
		string sDate = inDate;
		sDate = sDate.Trim();

		// we try to replace the most common mistakes and badly recognized characters.
		string pattern = @"^(.*)\.$";
		// Drops one trailing dot, so "12.03.2021." is read as "12.03.2021".
		Regex rgx = new Regex(pattern, RegexOptions.IgnoreCase);
		Match m = rgx.Match(sDate);
		if (m.Success) {
			sDate = m.Groups[1].Value;
		}
		
		// These fixes run before ReplaceMonthNames upper-cases the text, because a misread
		// lower-case l would become L there and no longer match.
		sDate = sDate.Replace("2I", "21");
		sDate = sDate.Replace("2l", "21");
		sDate = sDate.Replace("l0th", "10");
		sDate = sDate.Replace("lOth", "10");
		sDate = sDate.Replace("3lst", "31");
		
		sDate = ReplaceMonthNames(sDate);

		// Commas, dashes and slashes all become dots, so the later patterns mostly see dot
		// separators.
		sDate = sDate.Replace(",", ".");
		sDate = sDate.Replace("31st", "31");
		sDate = sDate.Replace("-", ".");
		sDate = sDate.Replace("/", ".");
		sDate = sDate.Replace("th", "");
		// Two passes shrink any run of up to four spaces to one. Then spaces next to a dot are
		// dropped, so "12. MAR 2021" becomes "12.MAR 2021".
		sDate = sDate.Replace("  ", " ");
		sDate = sDate.Replace("  ", " ");
		sDate = sDate.Replace(". ", ".");
		sDate = sDate.Replace(" .", ".");


		// try to recognize a date
		// we start with some patterns with separators
		// since this format is absolutely recognizable
		// all numeric 8 digit or other standardized formats other format below
		
		string[] Patterns = new string[4];
		// Day, optional separator, three-letter month, optional character, year: "1 MAR 2021"
		// matches with day 1 and month MAR.
		string DateFormatDot = @"^(\d{1,2})[.\s]?([A-Za-zÄä]{3}).?(\d{2}|\d{4})$";
		// Month name first, as in "MAR 12 2021".
		string DateFormatNoDot = @"^([A-Za-zÄä]{3})[\s.\-]?(\d{1,2})[\s.\-](\d{2}|\d{4})$";
		if (m_DateFormat == rlDateFormat.DateDDMMYY) {
			Patterns[1] = DateFormatDot;
		} else {
			Patterns[1] = DateFormatNoDot;
		}

		// Tried in order: numbers with separators, a month-name pattern for the configured order,
		// eight digits with a 19xx or 20xx year, then six digits. "120321" reaches the last one as
		// day 12, month 03, year 21 when day-first.
		Patterns[0] = @"^(\d{1,2})[\s./-](\d{1,2})[\s./-](\d{2}|\d{4})$";
		Patterns[2] = @"^(\d{2})\D?(\d{2})\D?((19|20)\d{2})$";
		Patterns[3] = @"^(\d{2})\D?(\d{2})\D?(\d{2})$";

		inputIsValid = -1;
		// The configured order decides which group is the day; the first pattern that yields a
		// valid date stops the loop.
		for (int i=0; i<4; i++) {
			if (parseDatePattern(sDate, Patterns[i], m_DateFormat)) {
				inputIsValid = 0;
				break;
			}
		}

		if (inputIsValid < 0) {
			// handle this case separately
			/*
				can't be handled by above patterns, since it is is impossible to determine DDMM or MMDD
			*/
			pattern = @"^(\d{4})[\s./-](\d{1,2})[\s./-](\d{1,2})$";
			rgx = new Regex(pattern, RegexOptions.IgnoreCase);
			m = rgx.Match(sDate);
			if (m.Success) {
				// Example: "2021-03-12" becomes "2021.03.12" during cleaning, which the earlier
				// patterns cannot match because they allow at most two leading digits. Here it
				// becomes year 2021, month 3, day 12.
				year = Int32.Parse(m.Groups[1].Value);
				month = Int32.Parse(m.Groups[2].Value);
				day = Int32.Parse(m.Groups[3].Value);
				if (dateIsValid()) {
					inputIsValid = 0;
				}
			}
		}


		if (inputIsValid < 0) {
			// handle this case separately
			/*
				completely numeric, 8 digits, either YYYYMMDD or DDMMYYYY
			*/
			pattern = @"^(\d{8})$";
			rgx = new Regex(pattern, RegexOptions.IgnoreCase);
			m = rgx.Match(sDate);
			if (m.Success) {
				// Example: "20210312" fails Patterns[2] because "0312" does not start with 19 or
				// 20. Here it reads as year 2021, month 03, day 12.
				year = Int32.Parse(sDate.Substring(0,4));
				month = Int32.Parse(sDate.Substring(4,2));
				day = Int32.Parse(sDate.Substring(6,2));
				if (dateIsValid()) {
					inputIsValid = 0;
				} else {
					// Reached when the YYYYMMDD reading is invalid. "01021850" gives month 18
					// first, then day 01, month 02, year 1850.
					day = Int32.Parse(sDate.Substring(0,2));
					month = Int32.Parse(sDate.Substring(2,2));
					year = Int32.Parse(sDate.Substring(4,4));
					if (dateIsValid()) {
						inputIsValid = 0;
					}
				}
				
			}
		}

		if (inputIsValid < 0) {
			// last chance, try to use the non-active pattern
			if (m_DateFormat == rlDateFormat.DateDDMMYY) {
				if (parseDatePattern(sDate, DateFormatNoDot, rlDateFormat.DateMMDDYY)) {
					inputIsValid = 0;
				} else if (parseDatePattern(sDate, Patterns[0], rlDateFormat.DateMMDDYY)) {
					inputIsValid = 0;
				}
			} else {
				if (parseDatePattern(sDate, DateFormatDot, rlDateFormat.DateDDMMYY)) {
					inputIsValid = 0;
				} else if (parseDatePattern(sDate, Patterns[0], rlDateFormat.DateDDMMYY)) {
					inputIsValid = 0;
				}
			}
		}

		if (inputIsValid == 0) {
			message = "";
			return writeNormalizedDate();
		}

		message = "?";
		// Returns the caller's text, not the cleaned form, so Interpret can retry on it.
		return inDate;
	}

	
	/// <summary>
	/// The order comes from the parameter, which hides the field of the same name, so the
	/// last-chance calls can swap the order without changing the configuration. A failed match
	/// returns false without touching day, month or year.
	/// </summary>
	private bool parseDatePattern(string inDate, string inPattern, rlDateFormat m_DateFormat) {
		Regex rgx = new Regex(inPattern, RegexOptions.IgnoreCase);
		Match m = rgx.Match(inDate);
		if (!m.Success) {
			return false;
		}

		string sday;
		string smonth;
		string syear;
		if (m_DateFormat == rlDateFormat.DateDDMMYY) {
			sday = m.Groups[1].Value;
			smonth = m.Groups[2].Value;
		} else {
			smonth = m.Groups[1].Value;
			sday = m.Groups[2].Value;
		}
		syear = m.Groups[3].Value;

		// The results are ignored: a failed day parse leaves day 0, which dateIsValid rejects, and
		// the year groups are always plain digits.
		Int32.TryParse(sday, NumberStyles.Any, CultureInfo.InvariantCulture, out day);
		Int32.TryParse(syear, NumberStyles.Any, CultureInfo.InvariantCulture, out year);

		// A non-numeric month group, such as "MAR", goes to readMonthName. That method sets the
		// month field itself, or sets it to 0 and returns false.
		if (!Int32.TryParse(smonth, NumberStyles.Any, CultureInfo.InvariantCulture, out month)) {
			if (!readMonthName(smonth, month)) {
				return false;
			}
		}

		if (!dateIsValid()) {
			return false;
		}

		return true;

	}

	/// <summary>
	/// Compares only the first three upper-cased letters and accepts both the English and the
	/// German spellings that ReplaceMonthNames can leave behind, such as MAI and MÄR.
	/// </summary>
	private bool readMonthName(string monthName, int monthNo) {
		monthName = monthName.ToUpper();
        string shortMonthName = monthName.Substring(0,3);
		if (shortMonthName == "JAN") {
			month = 1;
		} else if (shortMonthName == "FEB") {
			month = 2;
		} else if (shortMonthName == ("MAR") || shortMonthName == "MÄR") {
			month = 3;
		} else if (shortMonthName == ("APR")) {
			month = 4;
		} else if (shortMonthName == "MAI" || shortMonthName == "MAY") {
			month = 5;
		} else if (shortMonthName == "JUN") {
			month = 6;
		} else if (shortMonthName == "JUL") {
			month = 7;
		} else if (shortMonthName == "AUG") {
			month = 8;
		} else if (shortMonthName == "SEP") {
			month = 9;
		} else if (shortMonthName == "OCT" || shortMonthName == "OKT") {
			month = 10;
		} else if (shortMonthName == "NOV") {
			month = 11;
		} else if (shortMonthName == "DEC" || shortMonthName == "DEZ") {
			month = 12;
		} else {
			month = 0;
			return false;
		}
		return true;
	}
    
	
	/// <summary>
	/// The year is not checked. February allows up to 29 days in every year, so 29.02.2021 passes.
	/// </summary>
	private bool dateIsValid() {
		if (day < 1 || day > 31) {
			return false;
		}
		if (month < 1 || month > 12) {
			return false;
		}
		if (month == 2) {
			if (day > 29) {
				return false;
			}
		}
		if (day == 31) {
			// Rejects day 31 in April, June, September and November. For month 4, |8-15| = 7 and
			// |7-5| = 2. For month 6, |12-15| = 3 and |3-5| = 2. For months 9 and 11 it is 3 and 7
			// again. Months with 31 days give 0, 4 or 8.
			if ( Math.Abs(Math.Abs(2*month-15)-5) == 2) {
				return false;
			} 
		}
		return true;
	}
	
	/// <summary>
	/// Example: day 5, month 3, year 21 gives "05.03.2021" with day-first output and "03.05.2021"
	/// with month-first output.
	/// </summary>
	private string writeNormalizedDate() {
		string sDate = "";

		if (m_DateOutputFormat == rlDateOutputFormat.DateDD_MM_YY) {
			if (day < 10) {
				sDate += "0";
			}
			sDate += day.ToString();
			sDate += ".";
			if (month < 10) {
				sDate += "0";
			}
			sDate += month.ToString();
		} else {
			if (month < 10) {
				sDate += "0";
			}
			sDate += month.ToString();
			sDate += ".";
			if (day < 10) {
				sDate += "0";
			}
			sDate += day.ToString();
		}
		sDate += ".";
		// Two-digit years are widened: 95 gives "1995", 30 gives "2030", 31 gives "1931", 5 gives
		// "2005" and 0 gives "2000". Four-digit years are written unchanged.
		if (year < 100) {
			// 2-digit year
			if (year > 30) {
				// in short: less costly to insert '19' than '20' until 2030
				sDate += "19";
			} else if (year > 9) {
				// still less costly to insert '20' in [10, 31[
				sDate += "20";
			} else {
				// less costly to insert 2000 in [1,9]
				sDate += "200";
			}
		}
		sDate += year.ToString();
		return sDate;
	}

	private enum rlDateFormat {
		DateDDMMYY = 1,
		DateMMDDYY = 2
	}

	private enum rlDateOutputFormat {
		DateDD_MM_YY = 1,
		DateMM_DD_YY = 2
	}


	/// <summary>
	/// Works on upper-cased text. It maps month names and abbreviations to an intermediate set (JAN
	/// FEB MRZ APR MAI JUN JUL AUG SEP OKT NOV DEZ), strips ordinal suffixes, linking words and
	/// weekdays, and converts only at the end to the three-letter forms readMonthName accepts.
	/// </summary>
	private string ReplaceMonthNames(string inDate) {

		string t = inDate.ToUpper();
		// these need to be replaced _before_ the normal replacement always
		t = t.Replace("MARTS", "MRZ");
		// Full names come before short forms, because replacing MAR first would turn MARCH into
		// MRZCH.
		t = t.Replace("JANUARY", "JAN");
		t = t.Replace("JANUARY", "JAN");
		t = t.Replace("FEBRUARY", "FEB");
		t = t.Replace("FEBRUARY", "FEB");
		t = t.Replace("MARCH", "MRZ");
		t = t.Replace("MARCH", "MRZ");
		t = t.Replace("MAY", "MAI");
		t = t.Replace("MAY", "MAI");
		t = t.Replace("MAY", "MAI");
		t = t.Replace("JUNE", "JUN");
		t = t.Replace("JUNE", "JUN");
		t = t.Replace("JULY", "JUL");
		t = t.Replace("JULY", "JUL");
		t = t.Replace("OCTOBER", "OKT");
		t = t.Replace("OCTOBER", "OKT");
		t = t.Replace("DECEMBER", "DEZ");
		t = t.Replace("DECEMBER", "DEZ");
		t = t.Replace("JANUARI", "JAN");
		t = t.Replace("FEBRUARI", "FEB");
		t = t.Replace("MAART", "MRZ");
		t = t.Replace("AUGUSTUS", "AUG");
		t = t.Replace("JANVIER", "JAN");
		t = t.Replace("FÉVRIER", "FEB");
		t = t.Replace("FEVRIER", "FEB");
		t = t.Replace("MARS", "MRZ");
		t = t.Replace("AVRIL", "APR");
		t = t.Replace("JUIN", "JUN");
		t = t.Replace("JUILLET", "JUL");
		t = t.Replace("AOUT", "AUG");
		t = t.Replace("AOÛT", "AUG");
		t = t.Replace("SEPTEMBRE", "SEP");
		t = t.Replace("OCTOBRE", "OKT");
		t = t.Replace("NOVEMBRE", "NOV");
		t = t.Replace("DECEMBRE", "DEZ");
		t = t.Replace("DÉCEMBRE", "DEZ");
		t = t.Replace("JANUARI", "JAN");
		t = t.Replace("FEBRUARI", "FEB");
		t = t.Replace("MAART", "MRZ");
		t = t.Replace("MEI", "MAI");
		t = t.Replace("AUGUSTUS", "AUG");
		t = t.Replace("JANVIER", "JAN");
		t = t.Replace("FÉVRIER", "FEB");
		t = t.Replace("MARS", "MRZ");
		t = t.Replace("AVRIL", "APR");
		t = t.Replace("JUIN", "JUN");
		t = t.Replace("JUILLET", "JUL");
		t = t.Replace("AOUT", "AUG");
		t = t.Replace("SEPTEMBRE", "SEP");
		t = t.Replace("OCTOBRE", "OKT");
		t = t.Replace("NOVEMBRE", "NOV");
		t = t.Replace("DÉCEMBRE", "DEZ");
		t = t.Replace("JANUARI", "JAN");
		t = t.Replace("FEBRUARI", "FEB");
		t = t.Replace("MAART", "MRZ");
		t = t.Replace("MEI", "MAI");
		t = t.Replace("AUGUSTUS", "AUG");
		t = t.Replace("JANVIER", "JAN");
		t = t.Replace("FEVRIER", "FEB");
		t = t.Replace("FÉVRIER", "FEB");
		t = t.Replace("MARS", "MRZ");
		t = t.Replace("AVRIL", "APR");
		t = t.Replace("JUIN", "JUN");
		t = t.Replace("JUILLET", "JUL");
		t = t.Replace("AOUT", "AUG");
		t = t.Replace("SEPTEMBRE", "SEP");
		t = t.Replace("OCTOBRE", "OKT");
		t = t.Replace("NOVEMBRE", "NOV");
		t = t.Replace("DECEMBRE", "DEZ");
		t = t.Replace("DÉCEMBRE", "DEZ");
		t = t.Replace("GENNAIO", "JAN");
		t = t.Replace("FEBBRAIO", "FEB");
		t = t.Replace("MARZO", "MRZ");
		t = t.Replace("APRILE","APR");
		t = t.Replace("MAGGIO", "MAI");
		t = t.Replace("GIUGNO", "JUN");
		t = t.Replace("LUGLIO", "JUL");
		t = t.Replace("AGOSTO", "AUG");
		t = t.Replace("SETTEMBRE", "SEP");
		t = t.Replace("OTTOBRE", "OKT");
		t = t.Replace("DICEMBRE", "DEZ");
		t = t.Replace("JANUAR", "JAN");
		t = t.Replace("FEBRUAR", "FEB");
		t = t.Replace("MÄRZ", "MRZ");
		t = t.Replace("APRIL", "APR");
		t = t.Replace("MAY", "MAI");
		t = t.Replace("JUNI", "JUN");
		t = t.Replace("JULY", "JUL");
		t = t.Replace("AUGUSTI", "AUG");
		t = t.Replace("AUGUST", "AUG");
		t = t.Replace("SEPTEMBER", "SEP");
		t = t.Replace("OKTOBER", "OKT");
		t = t.Replace("NOVEMBER", "NOV");
		t = t.Replace("DEZEMBER", "DEZ");
		t = t.Replace("GENNAIO", "JAN");
		t = t.Replace("FEBBRAIO", "FEB");
		t = t.Replace("MARZO", "MRZ");
		t = t.Replace("APRILE","APR");
		t = t.Replace("MAGGIO", "MAI");
		t = t.Replace("GIUGNO", "JUN");
		t = t.Replace("LUGLIO", "JUL");
		t = t.Replace("AGOSTO", "AUG");
		t = t.Replace("SETTEMBRE", "SEP");
		t = t.Replace("OTTOBRE", "OKT");
		t = t.Replace("DICEMBRE", "DEZ");
		t = t.Replace("GENN", "JAN");
		t = t.Replace("GENNAIO", "JAN");
		t = t.Replace("FEBBRAIO", "FEB");
		t = t.Replace("MARZO", "MRZ");
		t = t.Replace("APRILE","APR");
		t = t.Replace("MAGGIO", "MAI");
		t = t.Replace("GIUGNO", "JUN");
		t = t.Replace("LUGLIO", "JUL");
		t = t.Replace("AGOSTA", "AUG");
		t = t.Replace("SETTEMBRE", "SEP");
		t = t.Replace("OTTOBRE", "OKT");
		t = t.Replace("DICEMBRE", "DEZ");
		// These run after every full month name containing ST, TH or RD has already been replaced.
		// Example: "1ST OF MRZ 2021" becomes "1  MRZ 2021", and NormalizeDate later reads it as
		// "01.03.2021".
		t = t.Replace("ST OF", " ");
		t = t.Replace("ST", " ");
		t = t.Replace("TH OF", " ");
		t = t.Replace("TH", " ");
		t = t.Replace("RD OF", " ");
		t = t.Replace("RD", " ");
		t = t.Replace("ENERO", "JAN");
		t = t.Replace("FEBRERO", "FEB");
		t = t.Replace("MARZO", "MRZ");
		t = t.Replace("ABRIL", "APR");
		t = t.Replace("MAYO", "MAI");
		t = t.Replace("JUNIO", "JUN");
		t = t.Replace("JULIO", "JUL");
		t = t.Replace("AGOSTO", "AUG");
		t = t.Replace("SEPTIEMBRE", "SEP");
		t = t.Replace("OCTUBRE", "OKT");
		t = t.Replace("NOVIEMBRE", "NOV");
		t = t.Replace("DICIEMBRE", "DEZ");
		// Italian and Spanish three-letter forms come after their full names so that, for example,
		// AGOSTO is replaced as a whole.
		t = t.Replace("GEN", "JAN");
		t = t.Replace("MAR", "MRZ");
		t = t.Replace("MAG", "MAI");
		t = t.Replace("GIU", "JUN");
		t = t.Replace("LUG", "JUL");
		t = t.Replace("AGO", "AUG");
		t = t.Replace("SET", "SEP");
		t = t.Replace("OTT", "OKT");
		t = t.Replace("DIC", "DEZ");
		t = t.Replace("GEN", "JAN");
		t = t.Replace("MAR", "MRZ");
		t = t.Replace("MAG", "MAI");
		t = t.Replace("GIU", "JUN");
		t = t.Replace("LUG", "JUL");
		t = t.Replace("AGO", "AUG");
		t = t.Replace("SET", "SEP");
		t = t.Replace("OTT", "OKT");
		t = t.Replace("DIC", "DEZ");
		t = t.Replace("ENE", "JAN");
		t = t.Replace("FEB", "FEB");
		t = t.Replace("MAR", "MRZ");
		t = t.Replace("ABR", "APR");
		t = t.Replace("MAY", "MAI");
		t = t.Replace("JUN", "JUN");
		t = t.Replace("JUNI", "JUN");
		t = t.Replace("JUNL", "JUN");
		t = t.Replace("JUL", "JUL");
		t = t.Replace("JULI", "JUL");
		t = t.Replace("AGO", "AUG");
		t = t.Replace("SEP", "SEP");
		t = t.Replace("SEPT", "SEP");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("NOV", "NOV");
		t = t.Replace("DIC", "DEZ");
		
		t = t.Replace(" DE ", " ");
		t = t.Replace(" DEL ", " ");
		
		t = t.Replace("MRT", "MRZ");
		t = t.Replace("JANV", "JAN");
		t = t.Replace("FÉVR", "FEB");
		t = t.Replace("AVR", "APR");
		t = t.Replace("JUIL", "JUL");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("DÉC", "DEZ");
		t = t.Replace("MRT", "MÄR");
		t = t.Replace("JANV", "JAN");
		t = t.Replace("FEVR", "FEB");
		t = t.Replace("FÉVR", "FEB");
		t = t.Replace("AVR", "APR");
		t = t.Replace("JUIL", "JUL");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("DÉC", "DEZ");
		t = t.Replace("MAR", "MRZ");
		t = t.Replace("MAR", "MRZ");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("DEC", "DEZ");
		t = t.Replace("DEC", "DEZ");
		
		t = t.Replace("MEI", "MAI");
		t = t.Replace("MRT", "MRZ");
		t = t.Replace("JANV", "JAN");
		t = t.Replace("FEVR", "FEB");
		t = t.Replace("FÉVR", "FEB");
		t = t.Replace("AVR", "APR");
		t = t.Replace("JUIL", "JUL");
		t = t.Replace("OCT", "OKT");
		t = t.Replace("DÉC", "DEZ");
		t = t.Replace("LE ", "");
		
		t = t.Replace("3LST", "31ST");
		t = t.Replace("L0TH", "10TH");
		// Weekday names and their abbreviations are removed, so a leading weekday does not block
		// the anchored patterns.
		t = t.Replace("VENDREDI ", " ");
		t = t.Replace("MONDAY", "");
		t = t.Replace("MONTAG", "");
		t = t.Replace("MON.", "");
		t = t.Replace("MON", "");
		t = t.Replace("MO.", "");
		t = t.Replace("TUESDAY", "");
		t = t.Replace("TUE.", "");
		t = t.Replace("DIENSTAG", "");
		t = t.Replace("DIE.", "");
		t = t.Replace("DI.", "");
		t = t.Replace("WEDNESDAY", "");
		t = t.Replace("WED.", "");
		t = t.Replace("MITTWOCH", "");
		t = t.Replace("MIT.", "");
		t = t.Replace("MI.", "");
		t = t.Replace("THURSDAY", "");
		t = t.Replace("THU.", "");
		t = t.Replace("DONNERSTAG", "");
		t = t.Replace("DON.", "");
		t = t.Replace("DO.", "");
		t = t.Replace("FRIDAY", "");
		t = t.Replace("FRI.", "");
		t = t.Replace("FREITAG", "");
		t = t.Replace("FRE.", "");
		t = t.Replace("FR.", "");
		t = t.Replace("SATURDAY", "");
		t = t.Replace("SAT.", "");
		t = t.Replace("SAMSTAG", "");
		t = t.Replace("SONNABEND", "");
		t = t.Replace("SAM.", "");
		t = t.Replace("SA.", "");
		t = t.Replace("SUNDAY", "");
		t = t.Replace("SUN.", "");
		t = t.Replace("SONNTAG", "");
		t = t.Replace("SON.", "");
		t = t.Replace("SO.", "");
		t = t.Replace("AOT", "AUG");
		// When the second character is a comma, the first character is dropped and the comma
		// stays. NormalizeDate later turns it into a dot.
		if (t.Substring(1,1) == ",") {
			t = t.Substring(1, t.Length-1);
		} 
		
		t = t.Trim();
		// Removes apostrophes, so "12 MAR '21" becomes "12 MAR 21".
		t = t.Replace("'", "");
		
		t = t.Replace("JAN", "JAN");
		t = t.Replace("FEB", "FEB");
		// The final step from the intermediate tokens to the forms readMonthName expects; MAI
		// stays as it is because that method accepts it.
		t = t.Replace("MRZ", "MAR");
		t = t.Replace("APR", "APR");
		t = t.Replace("MAI", "MAI");
		t = t.Replace("JUN", "JUN");
		t = t.Replace("JUL", "JUL");
		t = t.Replace("AUG", "AUG");
		t = t.Replace("SEP", "SEP");
		t = t.Replace("OKT", "OCT");
		t = t.Replace("NOV", "NOV");
		t = t.Replace("DEZ", "DEC");
		return t;
	}
}

/// <summary>
/// Day-first input with day-first output; every member forwards to the wrapped Date.
/// </summary>
public class InternationalDate:IOcrFormatRule
{
	private Date dt;
	public InternationalDate()
	{
		dt = new Date();
		dt.DateFormat = "DateDDMMYY";
		dt.DateOutputFormat = "DateDD_MM_YY";
	}

	public string Message {
		get {
			return dt.Message;
		}
	}
	
	public string Interpret(string Value) {
		return dt.Interpret(Value);
	}
	
	public void Reset() {
		dt.Reset();
	}
	
	public int Status {
		get {
			return dt.Status;
		}
	}
}

/// <summary>
/// A table entry. Ordering uses the phrase text only, with the value carried along.
/// </summary>
internal class PhraseValue : IComparable{
	internal string sphrase;
	internal string svalue;
	public PhraseValue(string phrase, string val) { 
		sphrase=phrase;
		svalue=val; 
	} 
	public int CompareTo(object obj) { 
		if (obj is PhraseValue) {
			PhraseValue pv = (PhraseValue) obj; 
			return sphrase.CompareTo(pv.sphrase); 
		}
		else
			throw new ArgumentException("object is not a PhraseValue"); 
	}
} 

/// <summary>
/// Both arguments are PhraseValue objects rather than strings, so CaseInsensitiveComparer falls
/// back to their IComparable ordering, PhraseValue.CompareTo. Sorting and searching must use this
/// same comparer, or BinarySearch can miss entries.
/// </summary>
internal class PhraseValueComparer : System.Collections.IComparer 
{ 
	int System.Collections.IComparer.Compare(object x, object y) 
	{ 
		PhraseValue pv1 = (PhraseValue)x; 
		PhraseValue pv2 = (PhraseValue)y; 
		return (new System.Collections.CaseInsensitiveComparer()).Compare(pv1,pv2); 
	} 
} 

/// <summary>
/// Maps recognized text to a canonical value through a sorted table. An inexact input is matched
/// against only the two entries next to its sorted position.
/// </summary>
public class Phrase:IOcrFormatRule
{
	private string textFileName;
	private string message="";
	private int status= -1;
	/// <summary>
	/// A match is accepted if its edit distance is at most 30% of the input length or at most 1.
	/// </summary>
	private double relSimilarity = 0.7;
	private int absSimilarity = 1;

	/// <summary>
	/// Holds PhraseValue entries. Every loader clears it and then sorts it, as BinarySearch
	/// requires.
	/// </summary>
	private System.Collections.ArrayList al = new System.Collections.ArrayList();
	private System.Collections.IComparer myComparer = new PhraseValueComparer();

	public Phrase()
	{
	}
	public string Message 
	{
		get {
			return message;
		}
	}
	public string Interpret(string Value) 
	{
		// Clears the state first, so an error left by a failed XML load is visible only until the
		// next lookup.
		Reset();
		int pos;
		PhraseValue pv = new PhraseValue(Value, "");
		pos = al.BinarySearch(pv, myComparer);
		if (pos >= 0) {
			PhraseValue pvFind = (PhraseValue)al[pos];
			return pvFind.svalue;
		} else if (al.Count > 0) {
			// look for similar phrases
			PhraseValue pvAbove=null;
			PhraseValue pvBelow=null;
			// The complement of a negative BinarySearch result is the insertion index. The entry
			// there is the next greater one, the entry before it the next smaller one, and at the
			// end of the list only the last entry is used.
			pos = ~pos;
			if (pos < al.Count) {
				pvAbove = (PhraseValue)al[pos];
				if (pos>0) {
					pvBelow = (PhraseValue)al[pos-1];
				}
			} else {
				pvBelow = (PhraseValue)al[al.Count-1];
			}
			int sim = -1;
			PhraseValue pvHit = null;
			int simabove;
			if (pvAbove != null) {
				simabove = Levenshtein(Value, pvAbove.sphrase);
				// On equal distance the entry above is kept, because the one below replaces it
				// only when strictly closer.
				if (sim < 0 || simabove < sim) {
					sim = simabove;
					pvHit = pvAbove;
				}
			}
			int simbelow;
			if (pvBelow != null) {
				simbelow = Levenshtein(Value, pvBelow.sphrase);
				if (sim < 0 || simbelow < sim) {
					sim = simbelow;
					pvHit = pvBelow;
				}
			}
			// Example: a 10-character input accepts a distance up to 3.0. A 3-character input
			// allows 0.9, so only the absolute limit of 1 lets a single typo through.
			if (sim <= (1-relSimilarity)*Value.Length) {
				return pvHit.svalue;
			} else if (sim <= absSimilarity) {
				return pvHit.svalue;
			}
		}
		// Also reached when the table is empty.
		status = -1;
		message = "?";
		return "";
	}
	public void Reset() 
	{
		message = "";
		status = 0;
	}
	
	public int Status 
	{
		get {
			return status;
		}
	}

	public double RelSimilarity
	{
		get { 
			return relSimilarity;
		}
		set {
			relSimilarity = value;
		}
	}
	public int AbsSimilarity
	{
		get {
			return absSimilarity;
		}
		set {
			absSimilarity = value;
		}
	}

	/// <summary>
	/// Setting the property loads the file at once and replaces the table.
	/// </summary>
	public string PhraseTextFile
	{
		get {
			return textFileName;
		}
		set {
			textFileName = value;
			LoadPhraseTextFile(textFileName);
		}
	}

	public string PhraseTextString
	{
		set {
			LoadPhraseTextString(value);
		}
	}

	public string PhraseXmlFile
	{
		set {
			LoadPhraseXmlFile(value);
		}
	}

	public string PhraseXmlString
	{
		get {
			return GetPhraseXmlString();
		}
		set {
			LoadPhraseXmlString(value);
		}
	}

	public int LoadedPhrasesCount
	{
		get {
			return al.Count;
		}
	}

	/// <summary>
	/// Tab-separated: one column maps a phrase to itself, and columns past the second are ignored.
	/// An empty line splits into one empty column and adds an empty phrase.
	/// </summary>
	private void LoadTextLine(string line)
	{

		string StringSeparators = "\t";
		string[] arrMsg = null;
		char[] separator = StringSeparators.ToCharArray();

		arrMsg = line.Split(separator); 
		if (arrMsg.Length == 1) {
			al.Add(new PhraseValue(arrMsg[0], arrMsg[0]));
		} else if (arrMsg.Length > 1) {
			al.Add(new PhraseValue(arrMsg[0], arrMsg[1]));
		}
	}
	
	/// <summary>
	/// The reader is opened before the list is cleared, so a missing file leaves the old table.
	/// Read errors reach the caller instead of being recorded in message.
	/// </summary>
	private void LoadPhraseTextFile (string fileName)
	{
		StreamReader sr=new StreamReader(fileName);
		al.Clear();
		string line;
		
		while ((line = sr.ReadLine()) != null)
		{
			LoadTextLine(line);
		}
		sr.Close();
		al.Sort(myComparer);
	}

	/// <summary>
	/// Splits on line feeds and strips carriage returns, so CRLF text loads the same way. A
	/// trailing newline adds an empty entry.
	/// </summary>
	private void LoadPhraseTextString(string textContent) 
	{
		string StringSeparators = "\n";
		string line;
		string[] arrMsg = null;
		char[] separator = StringSeparators.ToCharArray();
		
		al.Clear();
		arrMsg = textContent.Split(separator);
		foreach (string incomingline in arrMsg) {
			line = incomingline.Replace("\r", "");
			LoadTextLine(line);
		}
		al.Sort(myComparer);
	}

	/// <summary>
	/// Reads only phrase elements directly under a phraseList root. A missing value attribute maps
	/// the phrase to itself.
	/// </summary>
	private void LoadXmlPhrases(XmlDocument xdoc) 
	{
		
		XmlNodeList phraseList = xdoc.SelectNodes("phraseList/phrase");
		al.Clear();
		foreach (System.Xml.XmlElement exml in phraseList) {
			string sphrase = exml.GetAttribute("phrase");
			string svalue;
			if (exml.HasAttribute("value")) {
				svalue = exml.GetAttribute("value");
			} else {
				svalue = sphrase;
			}
			al.Add(new PhraseValue(sphrase, svalue));
		}
		al.Sort(myComparer);
	}

	/// <summary>
	/// Always writes a value attribute, producing the same shape LoadXmlPhrases reads, without an
	/// XML declaration.
	/// </summary>
	private string GetPhraseXmlString() 
	{
		XmlDocument xdoc = new XmlDocument();
		XmlElement xnMain=xdoc.CreateElement("phraseList");
		xdoc.AppendChild(xnMain);
		foreach (PhraseValue pv in al) {
			XmlElement xn = xdoc.CreateElement("phrase");
			xn.SetAttribute("phrase", pv.sphrase);
			xn.SetAttribute("value", pv.svalue);
			xnMain.AppendChild(xn);
		}
		return xdoc.InnerXml;
	}

	private void LoadPhraseXmlFile(string fileName)
	{
		try
		{
			XmlDocument xdoc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			xdoc.XmlResolver = null;
			xdoc.Load(fileName);
			LoadXmlPhrases(xdoc);
		}
		catch(Exception e)
		{
			// Error text is the exception type name and message, with status -2. The table stays
			// as it was if parsing failed before LoadXmlPhrases.
			message = e.GetType().Name + " " + e.Message;
			status = -2;
		}
	}

	private void LoadPhraseXmlString(string xmlString)
	{
		try {
			XmlDocument xdoc = new XmlDocument();
			xdoc.XmlResolver = null;
			xdoc.LoadXml(xmlString);
			LoadXmlPhrases(xdoc);
		}
		catch(Exception e) {
			message = e.GetType().Name + " " + e.Message;
			status = -2;
		}
	}
	/// <summary>
	/// Standard edit distance counting insertions, deletions and substitutions, each costing 1.
	/// "DATE" against "data" gives 1.
	/// </summary>
	private int Levenshtein( string s, string t )
	{
		int n=s.Length, m=t.Length;
		int [,] d= new int [n+1,m+1];

		// Step 1
		if (n == 0) return m;
		if (m == 0) return n;

		// Step 3
		int cost;
		for (int i=0; i<=n; d[i,0] = i++ ) {}

		// Step 4
		for (int j=0; j<=m; d[0,j] = j++ ) {}

		// Step 5
		for (int i=1; i<=n; i++) {
			for (int j=1; j<=m; j++) {
				// Characters are compared after upper-casing, so case differences cost nothing.
				cost=(t.Substring(j-1,1).ToUpper() == s.Substring(i-1,1).ToUpper())?0:1;
				d[i,j] = Math.Min(
					Math.Min( d[i-1,j]+1, d[i,j-1]+1 ),
					d[i-1,j-1]+cost );
			}
		}
		return d[n,m];
	}
}


/// <summary>
/// Checks the value against a case-insensitive pattern and can reshape it with a substitution
/// template.
/// </summary>
public class RegularExpression:IOcrFormatRule
{
	private string m_Expression="";
	private string m_OutputFormat="";
	private int m_Status;
	private string m_message;
	public RegularExpression()
	{
	}
	public string Message 
	{
		get {
			return m_message;
		}
	}

	public string Expression
	{
		get {
			return m_Expression;
		}
		set {
			m_Expression = value;
		}
	}

	public string OutputFormat
	{
		get {
			return m_OutputFormat;
		}
		set {
			m_OutputFormat = value;
		}
	}

	public string Interpret(string Value) 
	{
		try {
			m_message = "";
			m_Status = 0;
			string resultValue = Value;
	
			// Fast and easy
			Regex r = new Regex(m_Expression, RegexOptions.IgnoreCase);
			// The pattern is compiled on every call. Unless it is anchored, a match anywhere in
			// the value counts.
			Match mc = r.Match(resultValue);
			if (mc.Success == false) {
				m_message = "?";
				m_Status = -1;
				return "";
			}
			// Example: expression "(\d+)-(\d+)" with template "$2-$1" turns "12-34" into "34-12".
			// With an empty template the whole input comes back, not just the matched part.
			if (m_OutputFormat != "") {
				resultValue = mc.Result(m_OutputFormat);
			}
			return resultValue;

		}
		catch (Exception ex) {
			// An invalid pattern or template also ends here, with the exception text as Message.
			m_message = ex.Message;
			m_Status = -1;
			return "";
		}
	}
	
	public void Reset() 
	{
		m_message = "";
		m_Status = 0;
	}
	
	public int Status 
	{
		get {
			return m_Status;
		}
	}
}

/// <summary>
/// Literal find-and-replace. It never reports an error: Message is always empty and Status always
/// 0.
/// </summary>
public class Replace:IOcrFormatRule
{
	private string m_find="";
	private string m_replace="";
	
	public Replace()
	{
	}
	
	public string Message 
	{
		get {
			return "";
		}
	}

	public string OldValue
	{
		get {
			return m_find;
		}
		set {
			m_find = value;
		}
	}

	public string NewValue
	{
		get {
			return m_replace;
		}
		set {
			m_replace = value;
		}
	}
	
	public string Interpret(string Value) 
	{
		try {
			string res = Value;
			// An empty search string makes String.Replace throw ArgumentException, and a null
			// value throws as well. Both are caught and give an empty result.
			res = res.Replace(m_find, m_replace);
			return res;
		} catch {
			return "";
		}
	}
	public void Reset() 
	{
	}
	
	public int Status 
	{
		get {
			return 0;
		}
	}
}

/// <summary>
/// Month-first input with month-first output; every member forwards to the wrapped Date.
/// </summary>
public class USDate : IOcrFormatRule {
	private Date dt;
	public USDate() {
		dt = new Date();
		dt.DateFormat = "DateMMDDYY";
		dt.DateOutputFormat = "DateMM_DD_YY";
	}

	public string Message {
		get {
			return dt.Message;
		}
	}
	
	public string Interpret(string Value) {
		return dt.Interpret(Value);
	}
	
	public void Reset() {
		dt.Reset();
	}
	
	public int Status {
		get {
			return dt.Status;
		}
	}	
}

}
