using System.Collections.Generic;
using System.Globalization;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Rules.DataTypeLocator;
using DrabeTix.Rules.DataTypeLocator.Asia.Norm.Actions;
using DrabeTix.Rules.OcrNorm;
using Xunit;

namespace Enterprise.Tests
{
	public class NormActionTests
	{
		static NormAction Create(string kind)
		{
			Normalization norm = new Normalization();
			switch (kind)
			{
				case "amount": return new AmountNormAction(norm, "Amount");
				case "date":
					DateNormAction date = new DateNormAction(norm, "Date");
					date.DateType = DateType.InternationalDate;
					return date;
				case "currency":
					CurrencyNormAction currency = new CurrencyNormAction(norm, "Currency");
					currency.CultureInfoString = "de-DE";
					return currency;
				case "phrase":
					PhraseNormAction phrase = new PhraseNormAction(norm, "Phrase");
					phrase.PhraseValues.Add(new PhraseValue("Rechnung", "Invoice"));
					phrase.PhraseValues.Add(new PhraseValue("Gutschrift", "Credit"));
					return phrase;
				case "regex":
					ReplaceRegexAction regex = new ReplaceRegexAction(norm, "Regex");
					regex.Pattern = @"\d";
					regex.Replace = "#";
					return regex;
				case "upper": return new ReplaceToUpperAction(norm, "Upper");
				case "replace":
					ReplaceStringAction replace = new ReplaceStringAction(norm, "Replace");
					replace.SearchFor = "O";
					replace.ReplaceWith = "0";
					return replace;
				case "asiandate": return new AsianDate(norm, "Asian Date");
				case "japanesedate": return new JapaneseDate(norm, "Japanese Date");
				case "japaneseamount": return new JapaneseAmount(norm, "Japanese Amount");
				case "rules":
					OcrNormAction rules = new OcrNormAction(norm, "Rules");
					Replace blank = new Replace();
					blank.SearchFor = " ";
					blank.ReplaceWith = "";
					rules.StringRuleSequence.NormSequence.Add(new ToUpper());
					rules.StringRuleSequence.NormSequence.Add(blank);
					return rules;
			}
			return null;
		}

		[Theory]
		[InlineData("amount", "1.234,50", true, "1234.50")]
		[InlineData("amount", "abc", false, "abc")]
		[InlineData("date", "31-12-2024", true, "31.12.2024")]
		[InlineData("date", "20201231", true, "31.12.2020")]
		[InlineData("date", "xx", false, "xx")]
		[InlineData("currency", "€", true, "EUR")]
		[InlineData("currency", "Bs.", true, "BOB")]
		[InlineData("phrase", "Rechnunq", true, "Invoice")]
		[InlineData("phrase", "Lieferschein", false, "Lieferschein")]
		[InlineData("regex", "AB-12-3", true, "AB-##-#")]
		[InlineData("upper", "invoice 7", true, "INVOICE 7")]
		[InlineData("replace", "1O2O", true, "1020")]
		[InlineData("asiandate", "2012年3月5日", true, "05.03.2012")]
		[InlineData("japanesedate", "2012年2月末日", true, "29.02.2012")]
		[InlineData("japaneseamount", "￥1,234円", true, "1234")]
		[InlineData("japaneseamount", "千円", false, "千円")]
		[InlineData("rules", "ab c", true, "ABC")]
		public void NormActionNormalizesString(string kind, string input, bool succeeded, string expected)
		{
			NormResult result = Create(kind).Normalize(input);
			Assert.Equal(succeeded, result.Succeeded);
			Assert.Equal(expected, result.Value);
		}

		[Fact]
		public void ClonedDateActionReadsDatesAsItsOriginal()
		{
			NormAction clone = (NormAction)Create("date").Clone();
			Assert.Equal("31.12.2024", clone.Normalize("31-12-2024").Value);
		}

		/// <summary>As the phrase designer does: its grid edits the held list, then a copy is assigned.</summary>
		[Fact]
		public void PhraseRuleTakesPhrasesAddedToItsListInPlace()
		{
			Phrase phrase = new Phrase();
			phrase.PhraseValues.Add(new PhraseValue("Rechnung", "Invoice"));
			phrase.PhraseValues = new List<PhraseValue>(phrase.PhraseValues);
			Assert.Equal("Invoice", phrase.Norm("Rechnung"));
		}
	
		[Fact]
		public void LocateSequencesFindValuesInString()
		{
			Normalization norm = new Normalization();

			// Hits of the locators, found in the prepared (upper-cased) text, keep the original's text.
			LocateNormSequence locate = new LocateNormSequence(norm, "Locate");
			LocateRegexAction number = new LocateRegexAction(norm, "Number");
			number.Pattern = @"\d+";
			LocateRegexAction word = new LocateRegexAction(norm, "Word");
			word.Pattern = "TOTAL";
			locate.Actions.Add(number);
			locate.Actions.Add(word);
			locate.PrepareInput = true;
			ReplaceNormSequence prepare = new ReplaceNormSequence(norm, "Prepare");
			prepare.Actions.Add(new ReplaceToUpperAction(norm, "Upper"));
			locate.SetIStringTransformer(prepare);
			Assert.Equal("2 locations\n0: Total\n1: 42\n", locate.Normalize("Total 42").Value);

			// The standard sequence prepares a value, then checks it against the whole pattern.
			StandardLocateNormSequence standard = new StandardLocateNormSequence(norm, "Date");
			ReplaceStringAction comma = new ReplaceStringAction(norm, "Comma");
			comma.SearchFor = ",";
			comma.ReplaceWith = ".";
			standard.Actions.Add(comma);
			standard.Pattern = @"\d{2}\.\d{2}\.\d{4}";
			Assert.Equal("31.12.2024", standard.Normalize("31,12,2024").Value);
			Assert.False(standard.Normalize("31,12").Succeeded);
			TextLocation[] dates = standard.Locate(new TransformString("due 31,12,2024 net"));
			Assert.Equal(new TextLocation(4, 10, "31,12,2024"), Assert.Single(dates));

			// Norm and locate: the norm sequence gets the values the preparation made.
			NormLocateNormSequence normLocate = new NormLocateNormSequence(norm, "Amounts");
			normLocate.PreparationSequence.Actions.Add(comma);
			normLocate.NormSequence.PrepareInput = true;
			normLocate.NormSequence.Actions.Add(new AmountNormAction(norm, "Amount"));
			Assert.Equal("1234.50", normLocate.Normalize("1.234,50").Value);
		}

		[Fact]
		public void LocateHitsKeepTheirTextWhenThePreparationInsertsText()
		{
			Normalization norm = new Normalization();
			LocateNormSequence locate = new LocateNormSequence(norm, "Locate");
			LocateRegexAction word = new LocateRegexAction(norm, "Word");
			word.Pattern = "Total";
			locate.Actions.Add(word);
			locate.PrepareInput = true;
			ReplaceNormSequence prepare = new ReplaceNormSequence(norm, "Prepare");
			ReplaceRegexAction split = new ReplaceRegexAction(norm, "Split");
			split.Pattern = @"(?=\d)";
			split.Replace = " ";
			prepare.Actions.Add(split);
			locate.SetIStringTransformer(prepare);

			Assert.Equal("1 locations\n0: Total\n", locate.Normalize("Total42").Value);
		}

		[Fact]
		public void LocatePhraseActionPlacesEveryPhraseOfAWordRunAtTheRunsStart()
		{
			Normalization norm = new Normalization();
			PhraseNormAction phrase = new PhraseNormAction(norm, "Phrase");
			phrase.PhraseValues.Add(new PhraseValue("Rechnung", "Invoice"));
			phrase.PhraseValues.Add(new PhraseValue("Rechnung Nr", "InvoiceNo"));
			phrase.PhraseValues.Add(new PhraseValue("Rechnung Nr 5", "Invoice5"));
			LocatePhraseAction locate = new LocatePhraseAction(norm, "Locate");
			locate.PhraseBaseNormAction = phrase;
			locate.LocateWordsOnly = true;

			Assert.Equal(new[] { new TextLocation(0, 8, "Invoice"), new TextLocation(0, 11, "InvoiceNo"), new TextLocation(0, 13, "Invoice5") },
				locate.Locate("Rechnung Nr 5"));
		}
	}
}
