/*
 * Extracts date fields and turns recognized text into BobDateResult values that carry a
 * day/month/year order ("endian"). Init installs two norm fields and registers a date-endian
 * operator that Learn trains per layout. The first norm field validates: it uppercases text, maps
 * month words through the "ordinals" table and tries several NormFormat alternatives bounded by
 * the date limits. The second formats dates for display. The date limits start from DateParams and
 * can be overridden by a DateLimits XML node in Configure or InitDocument. NormalizeResult derives
 * an endian from the culture used and the raw text, then ApplyDateEndian checks it against the
 * layout's learned endian and swaps parts when recognition was unreliable.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Xml;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;
using System.Globalization;

namespace Bob
{
	[Serializable]
	public class DateFunction : UserPlainFieldFunction
	{
		/// <summary>
		/// Named "dateendian"; Learn trains it with a layout, and ApplyDateEndian queries it by
		/// layout.
		/// </summary>
		private ZENRATOR_DateEndian_Op dateEndianOp;
		/// <summary>
		/// Sample inputs that vary separators, letter case, ordinal suffixes, month-name position
		/// and two- or four-digit years.
		/// </summary>
		public static readonly string[] defaultExamples = new string[] { "1.1.2000", "12-31-2099", "1,1,2000", "20/12/12", "2019 1 1",
																		 "1.1.2000.", "12-31-2099.", "1,1,2000.", "20/12/12:", "2019 1 1.",
																		 "31 may 2015", "3-September-2000", "5-SEPTEMBER-22", "1-september-22", "11.SEPTEMBER 00", "21.September 00",
																		 "3.september 00", "8 May.15", "27 MAY.15", "8 september.15", "27 SEPTEMBER.2015", "19.may2015", "19.MAY15", "7.SEPTEMBER15", "19.September15",
																		 "5 May15", "5 september15", "13 SEPTEMBER2015", "5 September2015", "13may2015", "3May2015", "13MAY15", "3september15",
																		 "13September15", "3SEPTEMBER15", "13SEPTEMBER2015", "may 3,2029", "may 25, 2015", "may. 25, 2015", "may 25 2015", "may-25-2015",
																		 "may 25th 2015", "may-25th-2015", "may 25th, 2015", "may. 25th, 2015", "September 9, 2015", "September. 2, 2015", "September 1 2015",
																		 "September-2-2015", "September 1st 2015", "September-2nd-2015", "September 3rd 2015", "September-4th-2015", "September 4th, 2015",
																		 "September. 9th, 2015", "SEPTEMBER 3,2029", "SEPTEMBER 25, 2015", "SEPTEMBER. 25, 2015", "SEPTEMBER 25 2015", "SEPTEMBER-25-2015",
																		 "SEPTEMBER 25th 2015", "SEPTEMBER-25th-2015", "SEPTEMBER 25th, 2015", "SEPTEMBER. 25th, 2015",
																		 "May 9, 15", "May. 2, 15", "May 1 15", "May-2-15", "May 1st 15", "May-2nd-15", "May 3rd 15", "May-4th-15", "May 4th, 15", "May. 9th, 15",
																		 "MAY 25, 15", "MAY. 25, 15", "MAY 25 15", "MAY-25-15", "MAY 25th 15", "MAY-25th-15", "MAY 25th, 15", "MAY. 25th, 15", "September 31,15",
																		 "September 25, 15", "September. 25, 15", "September 25 15", "September-25-15", "September 25th 15", "September-25th-15", "September 25th, 15", "September. 25th, 15",
																		 "SEPTEMBER 9, 15", "SEPTEMBER. 2, 15", "SEPTEMBER 1 15", "SEPTEMBER-2-15", "SEPTEMBER 1st 15", "SEPTEMBER-2nd-15", "SEPTEMBER 3rd 15",
																		 "SEPTEMBER-4th-15", "SEPTEMBER 4th, 15", "SEPTEMBER. 9th, 15",
																		 "september 9, 15", "september. 2, 15", "september 1 15", "september-2-15", "september 1st 15", "september-2nd-15", "september 3rd 15",
																		 "september-4th-15", "september 4th, 15", "september. 9th, 15"
																	   };

		public override string[] DefaultExamples
		{
			get
			{
				return defaultExamples;
			}
		}

		#region Constructors

		/// <summary>
		/// default constructor for deserialization
		/// </summary>
		public DateFunction()
		{
			// Init is not run here, so this constructor sets up neither the norm rules nor
			// dateEndianOp.
			ResultType = typeof(BobDateResult);
		}

		/// <summary>
		/// Constructor for a new date function, based on raw data 
		/// </summary>
		public DateFunction(NormFieldManager nfm, String name) : this(nfm, name, new DateParams())
		{
		}

		/// <summary>
		/// Constructor for a new date function, based on raw data
		/// </summary>
		public DateFunction(NormFieldManager nfm, String name, DateParams parameters)
			: base(name, parameters)
		{
			Init(nfm);
		}

		/// <summary>
		/// Constructor for generating a date function from its configuration based in the data source world.
		/// </summary>
		public DateFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp) {
			Init(nfm);
			// The data source field is marked as a date only after Init has installed the rules.
			dataSourceField.DataType = DataType.Date;
		}

		#endregion

		#region LSPL functions

		protected override void DefineTypes()
		{
			Parameters = typeof(DateParams);
			ResultType = typeof(BobDateResult);
		}

		/// <summary>
		/// Define the function's display name.
		/// </summary>
		protected override void DefineUI()
		{
			this.DisplayName = @"Date";
		}

		private void Init(NormFieldManager nfm)
		{
			// The rest of this class casts BobFunctionParams straight to DateParams, so a null or
			// foreign parameter object is replaced here first.
			if (!(BobFunctionParams is DateParams))
			{
				BobFunctionParams = new DateParams();
			}

			// The limits in the parameters at this moment are written into the validation steps as
			// strings; limits changed later reach the runtime through
			// FillRuntimeNormalizationParams.
			CreateNormRules(nfm);

			dateEndianOp = new ZENRATOR_DateEndian_Op("dateendian");
			if (null != LSPL_OperatorHandle)
			{
				LSPL_OperatorHandle.LSPLSyntaxMemSize = 60000; // more memory for LSPL compiler
			}
			RegisterZENRATORInstance(dateEndianOp);
		}

		public override BobResult ReadCloudResult(SerializationResult result) {
			// The cast throws unless the cloud result is a DateSerializationResult.
			return new BobDateResult((DateSerializationResult)result);
		}

		private void CreateNormRules(NormFieldManager nfm)
		{
			DateParams parameter = (DateParams)BobFunctionParams;
			// Builds two fields in this order: the validation field, then the display field.
			NormField[] components = CreateDateNormfields(nfm, parameter);
			InstallRuleComponents(nfm, components, Name);
		}

		public static NormField[] CreateDateNormfields(NormFieldManager nfm, DateParams parameters)
		{
			NormField normMasterField = CreateNormfield_MI_Date(nfm, parameters);

			NormField displayField = CreateNormfield_DI_Date();

			return new NormField[] { normMasterField, displayField };
		}

		public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
		{
			BobDateResult resultBob = (BobDateResult)recResult;
			BobDateResult valueBob = (BobDateResult)valResult;
			// Both results must be BobDateResult; the endian operator learns from the recognized
			// and validated pair for this layout before base learning.
			dateEndianOp.Learn(resultBob, valueBob, layout);

			base.Learn(recResult, tempReader, valResult, layout, fieldNormalizer);
		}

		public override void RegisterEngines(ApplicationData applicationData)
		{
			// The ZENRATOR engine is created before the base class registers its own engines.
			applicationData.CreateZENRATOREngine();
			base.RegisterEngines(applicationData);
		}

		public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
		{
			base.InitDocument(applicationData, doc, xmlParameters);

			// Runs after base initialization, so DateLimits in the document's XML override the
			// parameter values for later normalization.
			SetDateLimitParameters(applicationData, xmlParameters);
		}

		public override void Configure(XmlNode xmlParameters)
		{
			// A null applicationData means the limits are only stored on the parameters and are
			// not pushed to the DSE engine.
			SetDateLimitParameters(null, xmlParameters);
		}

		private void SetDateLimitParameters(ApplicationData applicationData, XmlNode xmlParameters)
		{
			DateParams parameter = (DateParams)BobFunctionParams;
			// The null-conditional lets a missing XML block yield a null node; setDateLimit then
			// keeps both existing limits.
			XmlNode dateLimits = xmlParameters?.SelectSingleNode("*[@name='DateLimits']");
			parameter.LowerDateLimit = setDateLimit(applicationData, dateLimits, parameter.LowerDateLimit, "DATE_MIN", "LowerLimit", parameter.UserFieldName);
			parameter.UpperDateLimit = setDateLimit(applicationData, dateLimits, parameter.UpperDateLimit, "DATE_MAX", "UpperLimit", parameter.UserFieldName);
		}

		/// <summary>
		/// Accepts "Y-M-D", e.g. "2020-3-15" gives 15 Mar 2020, or a day offset from today, e.g.
		/// "30" or "-30". A missing node returns inDate silently; an unparseable value returns
		/// inDate and writes a warning.
		/// </summary>
		private DateTime setDateLimit(ApplicationData applicationData, XmlNode dateLimitsNode, DateTime inDate, string xmlParamName, string wafParamName, String dseFieldName)
		{
			XmlNode limitNode = dateLimitsNode?.SelectSingleNode(String.Format("*[@name='{0}']", xmlParamName));
			if (null == limitNode)
			{
				return inDate;
			}

			string exceptionMessage = "";

			DateTime retDate = DateTime.MinValue;

			try
			{
				// Splitting on '-' separates the date parts; "-30" splits into "" and "30", which
				// the length-2 branch below handles as a negative offset.
				string[] strElems =limitNode.InnerText.Split(new char[]{'-'} );
				if (strElems.Length == 3)
				{
					retDate = new DateTime(Int32.Parse(strElems[0]), Int32.Parse(strElems[1]), Int32.Parse(strElems[2]));
				}
				else
				{
					if (strElems.Length == 1 || (strElems.Length==2 && limitNode.InnerText.StartsWith("-")))
					{
						int daysOffset;
						if (int.TryParse(limitNode.InnerText, out daysOffset))
						{
							DateTime now = DateTime.Now;
							// The time of day is dropped before the offset is added, so "-30"
							// gives midnight thirty days before today.
							retDate = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan(daysOffset, 0, 0, 0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions, e.g. from month 13 or a non-numeric part, are turned into the same
				// MinValue result as an unrecognized shape.
				retDate = DateTime.MinValue;
				exceptionMessage = Environment.NewLine + ex.Message;
			}

			// MinValue marks failure, so a value that evaluates to 0001-01-01 is also rejected and
			// inDate is kept.
			if (retDate == DateTime.MinValue)
			{
				trace.WriteWarning(String.Format("Wrong Value for parameter {0}: '{1}'{2}", xmlParamName, limitNode.InnerText, exceptionMessage));
				return inDate;
			}

			if(applicationData!=null && !String.IsNullOrWhiteSpace(dseFieldName))
			{ // is not a dummy call
				// For field "InvDate", LowerLimit and 2020-03-15, this builds the elements
				// Classes.Unknown.IndexFields.InvDate.LowerLimit.day = 15, .month = 3 and .year =
				// 2020 with invariant digits, and concatenates them into one string for ExpandWaf.
				string wafPath = String.Format("Classes.Unknown.IndexFields.{0}.{1}.day", dseFieldName, wafParamName);
				string wafContent = String.Format("<{0}>{1}</{0}>", wafPath, retDate.Day.ToString(CultureInfo.InvariantCulture));

				wafPath = String.Format("Classes.Unknown.IndexFields.{0}.{1}.month", dseFieldName, wafParamName);
				wafContent += String.Format("<{0}>{1}</{0}>", wafPath, retDate.Month.ToString(CultureInfo.InvariantCulture));

				wafPath = String.Format("Classes.Unknown.IndexFields.{0}.{1}.year", dseFieldName, wafParamName);
				wafContent += String.Format("<{0}>{1}</{0}>", wafPath, retDate.Year.ToString(CultureInfo.InvariantCulture));

				applicationData.DSEEngine.ExpandWaf(wafContent);
			}
			return retDate;
		}

		protected override ListDictionary FillRuntimeNormalizationParams()
		{
			DateParams pm = (DateParams)BobFunctionParams;

			ListDictionary retVal = base.FillRuntimeNormalizationParams();
			// The '.' in this pattern is a literal, so 15 Mar 2020 becomes "2020.03.15" whatever
			// the culture.
			retVal.Add("upper-limit", pm.UpperDateLimit.ToString("yyyy.MM.dd"));
			retVal.Add("lower-limit", pm.LowerDateLimit.ToString("yyyy.MM.dd"));
			return retVal;
		}

		public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
		{
			BobResult result = base.WorkDocument(applicationData, usedPages, cultures, parentname);
			// When the base returns a plain string result, it is wrapped with an empty endian and
			// no month-name flag.
			if (result is BobDateResult)
			{
				return result;
			}
			else
			{
				return new BobDateResult(result, ((BobStringResult)result).Value, "", false);
			}
		}

		public override BobResult NormalizeResult(BobResult result, BobFieldRuleTransform fieldNormalizer, string parentname, out CultureInfo usedCultureInfo)
		{
			// A null from the base passes through; otherwise the culture the base used drives
			// endian detection, and the layout is null when there is no runtime document.
			result = base.NormalizeResult(result, fieldNormalizer, parentname, out usedCultureInfo);
			if (result == null)
				return result;
			else
				return CreateDateResult((BobStringResult)result, (DateParams)BobFunctionParams, dateEndianOp, runtimeDocument?.Template, usedCultureInfo);
		}

		/// <summary>
		/// This method is used in cloudconnector.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="dateEndian"></param>
		/// <returns></returns>
		public BobResult NormalizeResult(ApplicationData appData, BobStringResult result, string dateEndian, bool dateEndianReliable)
		{
			// With a reliable endian, a "dd.MM.yyyy" value such as "15.03.2020" becomes
			// "20200315"; any other shape is left unchanged, and the given endian is kept.
			if (dateEndianReliable)
			{
				var resultParts = result.Value.Split('.');
				if (resultParts.Length == 3 && resultParts[0].Length == 2 && resultParts[1].Length == 2 && resultParts[2].Length == 4)
				{
					result.Value = resultParts[2] + resultParts[1] + resultParts[0];
				}
			}
			else
			{
				CultureInfo usedCultureInfo;
				// Without a reliable endian, the value is normalized through the application's
				// field normalizer, and the given endian is replaced only when a culture was used.
				result = (BobStringResult)base.NormalizeResult(result, appData.FieldNormalizer, null, out usedCultureInfo);
				if (usedCultureInfo != null)
				{
					dateEndian = TranslateToDateEndian(usedCultureInfo);
				}
			}

			if (result == null)
				return result;
			else
				return CreateDateResult(result, (DateParams)BobFunctionParams, dateEndianOp, runtimeDocument.Template, dateEndian);
		}

		/// <summary>
		/// The culture gives an initial endian, which the raw text can override. A YMD endian is
		/// cleared when the raw text ends in a 20xx year, e.g. "12.03.2015"; otherwise a raw text
		/// that starts with 20xx, e.g. "2015-03-12", forces YMD. Raw text of four characters or
		/// fewer keeps the culture's endian.
		/// </summary>
		public static BobDateResult CreateDateResult(BobStringResult result, DateParams dateParams, ZENRATOR_DateEndian_Op dateEndianOp, string layout, CultureInfo usedCultureInfo)
		{
			string dateEndian = TranslateToDateEndian(usedCultureInfo);
			if (result.RawResult.Length > 4)
			{
				if(dateEndian == "YMD" && LooksLikeYear(result.RawResult.Substring(result.RawResult.Length - 4, 4)))
				{
					dateEndian = "";
				}
				else if(LooksLikeYear(result.RawResult.Substring(0, 4)))
				{
					dateEndian = "YMD";
				}
			}
			return CreateDateResult(result, dateParams, dateEndianOp, layout, dateEndian);
		}

		private static bool LooksLikeYear(string str)
		{
			// Accepts only "20" followed by two digits, i.e. years 2000–2099; callers always pass
			// a 4-character substring.
			return str[0] == '2' && str[1] == '0' && char.IsDigit(str[2]) && char.IsDigit(str[3]);
		}

		private static BobDateResult CreateDateResult(BobStringResult result, DateParams dateParams, ZENRATOR_DateEndian_Op dateEndianOp, string layout, string dateEndian)
		{
			trace.WriteFinest(String.Format("CreateDateResult begin: raw {0} endian {1} ", result.RawResult, dateEndian));
			// Three or more letters count as a month name, e.g. "3 May 2015"; "1st" has only two
			// letters and does not count.
			bool withMonthName = result.RawResult.Count(c => char.IsLetter(c)) >= 3;
			
			BobDateResult bobDateResult = new BobDateResult(result, result.Value, dateEndian, withMonthName);
			// The year is reliable when its four digits appear in the raw text: "15.03.2015" gives
			// true, while "15.03.15" parsed as 2015 gives false.
			bobDateResult.YearReliable = bobDateResult.RawResult.Contains(bobDateResult.DateTime.Year.ToString());

			bobDateResult = ApplyDateEndian(bobDateResult, dateParams, dateEndianOp, layout);

			trace.WriteFinest("CreateDateResult end: " + bobDateResult.ToString());

			return bobDateResult;
		}

		/// <summary>
		/// Tries an actual parse first and falls back to reading the culture's short date pattern;
		/// a null culture yields "".
		/// </summary>
		private static string TranslateToDateEndian(CultureInfo ci)
		{
			string result = "";
			if (ci != null)
			{
				result = TestDateParsing(ci);
				if (result == "")
				{
					// fallback approach
					result = ConcludeDatePatternFromCultureInfo(ci);
				}
				trace.WriteFine("TranslateToDateEndian '" + ci.Name + "' > '" + result + "'");
			}
			return result;
		}

		/// <summary>
		/// Test with ci to parse 01-02-2020 as date
		/// </summary>
		/// <param name="ci">Culture for testing</param>
		/// <returns>DMY, MDY or empty string</returns>
		private static string TestDateParsing(CultureInfo ci)
		{
			string result = "";
			DateTime dt;
			// The parse yields DMY when 01 is read as the day and MDY when 01 is read as the
			// month; a failed parse or a different year yields "" and triggers the fallback.
			if (DateTime.TryParse("01-02-2020", ci, DateTimeStyles.None, out dt) && dt.Year == 2020)
			{
				if (dt.Day == 1 && dt.Month == 2)
				{
					result = "DMY";
				}
				else if (dt.Month == 1 && dt.Day == 2)
				{
					result = "MDY";
				}
			}
			return result;
		}

		/// <summary>
		/// Guesses the DateEndian of a culture by the position of the Month and the Day in the Date pattern.
		/// This should be obsolet because non guessable patterns exists (like "d.M.yy")
		/// </summary>
		/// <param name="ci">Culture of the Document</param>
		/// <returns>"DMY", "MDY", "YMD" or ""</returns>
		private static string ConcludeDatePatternFromCultureInfo(CultureInfo ci)
		{
			trace.WriteFinest("ConcludeDatePatternFromCultureInfo: ShortDatePattern " + ci.DateTimeFormat.ShortDatePattern);
			// Compares the first positions of 'M', 'd' and 'y': "yyyy-MM-dd" gives YMD,
			// "dd.MM.yyyy" gives DMY and "M/d/yyyy" gives MDY. A pattern lacking 'M' or 'd' is
			// returned unchanged as the pattern string itself.
			string endian = ci.DateTimeFormat.ShortDatePattern;
			int iM = endian.IndexOf('M');
			int iD = endian.IndexOf('d');
			int iY = endian.IndexOf('y');
			if (iM >= 0 && iD >= 0)
			{
				if (iY >= 0 && iY < iM)
				{
					endian = "YMD";
				}
				else
				{
					endian = iD < iM ? "DMY" : "MDY";
				}
			}
			return endian;
		}

		/// <summary>
		/// Mutates and returns the same instance. A year-first result with a reliable year is kept,
		/// and so is an empty endian or a result with both month and year reliable. Otherwise it
		/// compares with the layout's learned endian: a year/month order conflict swaps day and
		/// year if the year is unreliable, and a day/month conflict swaps day and month if the
		/// month is unreliable. Failing both, an implausible day/year pair is swapped unless both
		/// endians agree on the year's position.
		/// </summary>
		public static BobDateResult ApplyDateEndian(BobDateResult dateResult, DateParams parameters, ZENRATOR_DateEndian_Op dateEndianOp, string layout)
		{
			trace.WriteFine("ApplyDateEndian after recognition with endian '" + dateResult.DateEndian + "'");
			if (dateResult.DateEndian.Contains("YM") && dateResult.YearReliable)
			{
				return dateResult;
			}
			if (dateResult.DateEndian.Length > 0)
			{
				if (!dateResult.MonthReliable || !dateResult.YearReliable)
				{
					// Reads the endian learned for this layout through Learn, as a string such as
					// "DMY".
					string layoutDateEndian = dateEndianOp.Usage(layout).Value;
					if ((dateResult.DateEndian.Contains("YM") && layoutDateEndian.Contains("MY")) || (dateResult.DateEndian.Contains("MY") && layoutDateEndian.Contains("YM")))
					{
						if (!dateResult.YearReliable)
						{
							dateResult.SwapDayAndYear();
							trace.WriteFine("Swapping day and year 1");
						}
					}
					else if ((dateResult.DateEndian.Contains("MD") && layoutDateEndian.Contains("DM")) || (dateResult.DateEndian.Contains("DM") && layoutDateEndian.Contains("MD")))
					{
						if (!dateResult.MonthReliable)
						{
							dateResult.SwapDayAndMonth();
							trace.WriteFine("Swapping day and month");
						}
					}
					else
					{
						if (dateResult.DayYearImplausible())
						{
							// No swap when recognition and layout already agree that the year
							// comes before, or after, the month.
							if (!(dateResult.DateEndian.Contains("YM") && layoutDateEndian.Contains("YM")) && !(dateResult.DateEndian.Contains("MY") && layoutDateEndian.Contains("MY")))
							{
								dateResult.SwapDayAndYear();
								trace.WriteFine("Swapping day and year 2");
							}
						}
					}
				}
			}

			return dateResult;
		}


		#endregion

		#region create norm fields

		private static NormField CreateNormfield_MI_Date(NormFieldManager nfm, DateParams parameters)
		{
			// ToShortDateString uses the current culture, so the limit strings written into the
			// steps follow that culture's format.
			string sLower = parameters.LowerDateLimit.ToShortDateString();
			string sUpper = parameters.UpperDateLimit.ToShortDateString();

			string tableName = "ordinals";
			// The "ordinals" table is loaded once per manager and then shared; with a null
			// manager, loading is skipped.
			if (nfm != null && !nfm.TranslationTables.ContainsKey(tableName))
			{				
				XmlDocument doc = OutputField.GetTranslationTableFromConfigurationXml(tableName);
				nfm.TranslationTables.Add(tableName, doc);
			}

			// Steps run in the order added; the inline comments mark "Or" steps between
			// alternatives, and each alternative ends in NormFormat to yyyyMMdd within the limits.
			NormField outField = new NormField
				{
					StepName = "Validation",
					Description = "MI_Date_Bob"
				};

			//Change all letters to upper case and all spaces to commas
			var dict = new Dictionary<string, string>
			{
				{"from", "abcdefghijklmnopqrstuvwxyz " },
				{"to", "ABCDEFGHIJKLMNOPQRSTUVWXYZ," }
			};
			// The from/to strings map by position, so "3 may 2015" becomes "3,MAY,2015".
			NormStep step = new NormStep("TransChars", dict);
			outField.NormSteps.Add(step);

			//Change any month strings with their numbers coming from translation table
			dict = new Dictionary<string, string>
			{
                { "ref", "ordinals" },
				{ "checkonly", "false" },
				{ "substring", "true" },
				{ "exclude", "false" },
				{ "repsub", "false" },
				{ "nocheck", "true" }
			};
			step = new NormStep("dbTransform", dict);
			outField.NormSteps.Add(step);

			//01.01.2015
			//Dates in format with full year name
			dict = new Dictionary<string, string>
			{
				{ "type", "Date" },
				{ "format", "yyyyMMdd" },
				{ "formatCult", "IVL" },
				{ "lower-limit", sLower },
				{ "upper-limit", sUpper }
			};
			step = new NormStep("NormFormat", dict);
			outField.NormSteps.Add(step);
			step = new NormStep("Or", new Dictionary<string, string>()); //Or
			outField.NormSteps.Add(step);


			//31 Dec, 2015
			//Dates in format with abbreviated format name
			dict = new Dictionary<string, string>
			{
				{ "from", ","},
				{ "to", ""}
			};
			// Removes the commas inserted by the first TransChars step before the next NormFormat
			// attempt.
			step = new NormStep("TransChars", dict);
			outField.NormSteps.Add(step);

			dict = new Dictionary<string, string>
			{
				{ "type", "Date" },
				{ "format", "yyyyMMdd" },
				{ "formatCult", "IVL" },
				{ "lower-limit", sLower },
				{ "upper-limit", sUpper }
			};
			step = new NormStep("NormFormat", dict);
			outField.NormSteps.Add(step);
			step = new NormStep("Or", new Dictionary<string, string>()); //Or
			outField.NormSteps.Add(step);


			//15031600
			// Dates in format, where Year, Month, Day are concatenated strings, and the year is not at the beggining of the string (realized in previous step).
			dict = new Dictionary<string, string>
			{
				{ "pat", @"^(\d\d)(\d\d)(\d\d)$"},
				{ "replace", @"$1 $2 $3"}
			};
			// Only exactly six digits match and are split into pairs, e.g. "150316" becomes "15 03
			// 16".
			step = new NormStep("Regex", dict);
			outField.NormSteps.Add(step);

			dict = new Dictionary<string, string>
			{
				{ "type", "Date" },
				{ "format", "yyyyMMdd" },
				{ "formatCult", "IVL" },
				{ "lower-limit", sLower },
				{ "upper-limit", sUpper }
			};
			step = new NormStep("NormFormat", dict);
			outField.NormSteps.Add(step);
			step = new NormStep("Or", new Dictionary<string, string>()); //Or
			outField.NormSteps.Add(step);

			dict = new Dictionary<string, string>
			{
				{ "pat", @"^[0-9]{8}$"},
				{ "replace", @"$0"}
			};
			// Last alternative: exactly eight digits pass through unchanged, since $0 is the whole
			// match.
			step = new NormStep("Regex", dict);
			outField.NormSteps.Add(step);

			return outField;
		}

		private static NormField CreateNormfield_DI_Date()
		{
			NormField outField = new NormField
				{
					StepName = "Display",
					Description = "DI_Date_Bob"
				};

			// Turns a validated "20150316" into "16.03.2015", which the NormFormat step below
			// re-renders with the pattern "d. MMM yyyy".
			var dict = new Dictionary<string, string>
		    {
				{ "pat", @"^(\d{4})(\d{2})(\d{2})$"},
				{ "replace", @"$3.$2.$1"}
			};

			NormStep step = new NormStep("Regex", dict);
			outField.NormSteps.Add(step);

			dict = new Dictionary<string, string>
			    {
				    { "type", "Date" },
				    { "parseCultList", "IVL" },
				    { "format", "d. MMM yyyy" }
			    };
			step = new NormStep("NormFormat", dict);
			outField.NormSteps.Add(step);
			return outField;
		}
		#endregion
	}
}
