/*
 * Builds per-action-point normalisation rules from a NormFieldManager and applies them to document
 * fields, updating each field's value, its DataState and its annotations. The constructor turns
 * every NormStep into a typed RuleSequence and files the resulting FieldRule under its action
 * point and field names. Transform picks a confirmed, customer or operator rule set and runs the
 * sequences in order. Empty means a step passed and Changed means it failed. An "Or" or "Set" step
 * decides whether the next alternative runs. The shared NormOps instance, the culture list and the
 * translation tables are used by every step, and the checksum, column-sum and equation helpers
 * report back through annotations.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
	public class BobFieldRuleTransform
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobFieldRuleTransform));
		/// <summary>
		/// Maps an action point name to a dictionary of table-plus-field name to FieldRule.
		/// Transform also looks for keys with a "_Conf" or "_Cust" suffix, so those sets must be
		/// created as action points of their own.
		/// </summary>
		public Dictionary<string, Dictionary<string, FieldRule>> FieldRules { get; private set; } =	new Dictionary<string, Dictionary<string, FieldRule>>();
		/// <summary>
		/// Shared NormOps that does the date, amount and decimal parsing; date steps overwrite its
		/// DateUpperLimit and DateLowerLimit before each normalisation, so its state belongs to the
		/// step being run.
		/// </summary>
		private CymeVio.NormOps m_Norm = new CymeVio.NormOps();
		/// <summary>
		/// Translates the rule's textual type ("Date", "Amount", "Decimal", "NonNegative") into the
		/// NormOps type id; an unknown type name in a rule throws KeyNotFoundException at transform
		/// time.
		/// </summary>
		private Dictionary<string, int> normTypes = new Dictionary<string, int>();
		/// <summary>
		/// Lookup of translation documents by lower-case reference, used first by dbTransform steps
		/// before falling back to fldArg.
		/// </summary>
		private Dictionary<string, XmlDocument> translationTables = new Dictionary<string, XmlDocument>();
		/// <summary>
		/// Ordered culture names; an earlier position wins when a translation exists for several
		/// cultures.
		/// </summary>
		private List<string> cultures;
		/// <summary>
		/// Invariant culture with a dd.MM.yyyy short date, chosen by a NormFormat step whose
		/// formatCult is "IVL"; its Name is empty, so later numeric checks fall back to en-US.
		/// </summary>
		private readonly CultureInfo invariantCulture;
		/// <summary>
		/// Culture supplied by the three-argument constructor; it may be null, and then only the
		/// explicit culture name in the rule is used.
		/// </summary>
		private readonly CultureInfo saploginCulture;

		/// <summary>
		/// Disposes every FieldRule and empties both dictionary levels, so rules are rebuilt from
		/// nothing.
		/// </summary>
		private void ClearRules()
		{
			foreach (KeyValuePair<string, Dictionary<string, FieldRule>> kvp in FieldRules)
			{
				foreach (KeyValuePair<string, FieldRule> fldkvp in kvp.Value) fldkvp.Value.Dispose();
				kvp.Value.Clear();
			}
			FieldRules.Clear();
		}
		/// <summary>
		/// Same as the three-argument constructor with no login culture.
		/// </summary>
		public BobFieldRuleTransform(NormFieldManager nfm, string cultures) :
				this(nfm, cultures, (CultureInfo)null)
		{
		}

		/// <summary>
		/// Rules are built once here; later changes in the NormFieldManager are not picked up
		/// except by building a new instance.
		/// </summary>
		public BobFieldRuleTransform(NormFieldManager nfm, string cultures, CultureInfo saploginCulture)
		{
			translationTables = nfm.TranslationTables;
			// A clone is needed because CultureInfo.InvariantCulture is read-only and its date
			// pattern cannot be changed.
			invariantCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			invariantCulture.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
			this.saploginCulture = saploginCulture;

			// normTypes must be filled before SetCultureList, which indexes it by "Date", "Amount"
			// and "Decimal".
			normTypes["Date"] = m_Norm.DateType;
			normTypes["Amount"] = m_Norm.AmountType;
			normTypes["Decimal"] = m_Norm.DecimalType;
			normTypes["NonNegative"] = m_Norm.NonNegativeType;

			SetCultureList(cultures); // cultures is a space separated list

			ClearRules();

			// Only fields whose StepName matches a registered action point get rules; others are
			// silently ignored.
			foreach (string ap in nfm.ActionPoints) FieldRules[ap] = new Dictionary<string, FieldRule>();

			// Invisible fields are normalised with the same rules as visible ones.
			List<NormField> all = new List<NormField>();
			all.AddRange(nfm.NormFieldList);
			all.AddRange(nfm.InvisibleNormFieldList);

			foreach (NormField normfield in all)
			{
				if (normfield.FieldCount != 0 && FieldRules.ContainsKey(normfield.StepName))
				{
					Dictionary<string, FieldRule> dicofRules = FieldRules[normfield.StepName]; // gets dictionary of all FieldRules for an ActionPoint 

					// One FieldRule collects the steps of this field in the order of NormSteps,
					// which is the order Transform runs them.
					FieldRule fldRule = new FieldRule(); //<FieldRule>

					foreach (NormStep step in normfield.NormSteps) // insert all sequences
					{
						RuleSequence rls = null;
						switch (step.Sequence)
						{
							case "DelCChar":
								rls = new FieldSequenceDelCChar { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("delcchar"))
								{
									List<char> chars = new List<char>();
									// delcchar is a comma-separated list of decimal character
									// codes, e.g. "65,66" removes 'A' and 'B'; a non-numeric entry
									// throws FormatException and aborts construction.
									string[] charsList = step.ParameterList["delcchar"].Split(',');

									for (int i = 0; i < charsList.Length; i++)
									{
										string charsItem = charsList[i];
										chars.Add((char)Int32.Parse(charsItem));
									}
									((FieldSequenceDelCChar)rls).delcchar = chars;
								}
								break;
							case "Or":
								// "Or" carries no parameters; its effect comes only from the state
								// handling in Transform.
								rls = new RuleSequence { Name = step.Sequence };
								break;
							case "Set":
								rls = new FieldSequenceSet { Name = step.Sequence };
								// The state parameter is a numeric code converted by
								// stateDS2DM_legacy, e.g. "8" becomes Changed.
								if (step.ParameterList.ContainsKey("state"))
								{
									((FieldSequenceSet)rls).State = stateDS2DM_legacy(step.ParameterList["state"]);
								}
								break;
							case "TransChars":
								rls = new FieldSequenceTransChars { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("from")) ((FieldSequenceTransChars)rls).fromChars = step.ParameterList["from"];
								if (step.ParameterList.ContainsKey("to")) ((FieldSequenceTransChars)rls).toChars = step.ParameterList["to"];
								break;
							case "CheckColumnSum":
								rls = new FieldSequenceCheckColumnSum { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("column"))
								{
									((FieldSequenceCheckColumnSum)rls).Column = step.ParameterList["column"];
								}
								if (step.ParameterList.ContainsKey("table"))
								{
									((FieldSequenceCheckColumnSum)rls).TableName = step.ParameterList["table"];
								}
								if (step.ParameterList.ContainsKey("tol"))
								{
									decimal tol;
									// On a parse failure TryParse leaves tol at 0, so the column
									// sum must then match exactly.
									decimal.TryParse(step.ParameterList["tol"], out tol);
									((FieldSequenceCheckColumnSum)rls).Tolerance = tol;
								}
								break;
							case "Checksum":
								rls = new FieldSequenceCheckSum { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("method"))
								{
									((FieldSequenceCheckSum)rls).Method = step.ParameterList["method"];
								}
								break;
							case "Regex":
								rls = new FieldSequenceRegex { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("pat")) ((FieldSequenceRegex)rls).pattern = step.ParameterList["pat"];
								if (step.ParameterList.ContainsKey("replace")) ((FieldSequenceRegex)rls).replacement = step.ParameterList["replace"];
								break;
							// "Norm" uses the same sequence type as "NormFormat" but reads no
							// format or format culture parameters.
							case "Norm":
								rls = new FieldSequenceNormFormat { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("type")) ((FieldSequenceNormFormat)rls).type = step.ParameterList["type"];
								if (step.ParameterList.ContainsKey("parseCultList")) ((FieldSequenceNormFormat)rls).parseculturelist = step.ParameterList["parseCultList"];
								if (step.ParameterList.ContainsKey("upper-limit")) ((FieldSequenceNormFormat)rls).upperlimit = step.ParameterList["upper-limit"];
								if (step.ParameterList.ContainsKey("lower-limit")) ((FieldSequenceNormFormat)rls).lowerlimit = step.ParameterList["lower-limit"];
								break;
							case "NormFormat":
								rls = new FieldSequenceNormFormat { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("type")) ((FieldSequenceNormFormat)rls).type = step.ParameterList["type"];
								if (step.ParameterList.ContainsKey("parseCultList")) ((FieldSequenceNormFormat)rls).parseculturelist = step.ParameterList["parseCultList"];
								if (step.ParameterList.ContainsKey("format")) ((FieldSequenceNormFormat)rls).format = step.ParameterList["format"];
								if (step.ParameterList.ContainsKey("formatCult")) ((FieldSequenceNormFormat)rls).formatculture = step.ParameterList["formatCult"];

								if (step.ParameterList.ContainsKey("upper-limit")) ((FieldSequenceNormFormat)rls).upperlimit = step.ParameterList["upper-limit"];
								if (step.ParameterList.ContainsKey("lower-limit")) ((FieldSequenceNormFormat)rls).lowerlimit = step.ParameterList["lower-limit"];
								break;
							case "dbContains":
								rls = new FieldSequenceDbContains { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("ref")) ((FieldSequenceDbContains)rls).Ref = step.ParameterList["ref"];
								break;
							case "dbTransform":
								rls = new FieldSequenceDbTransform { Name = step.Sequence };
								string dbRef = "";
								if (step.ParameterList.ContainsKey("ref"))
								{
									dbRef = step.ParameterList["ref"];
									((FieldSequenceDbTransform)rls).Ref = dbRef;
								}
								// These flags use bool.Parse, so any value other than "true" or
								// "false" (case ignored) throws during construction.
								if (step.ParameterList.ContainsKey("substring"))
								{
									((FieldSequenceDbTransform)rls).AllowSubString = bool.Parse(step.ParameterList["substring"]);
								}
								if (step.ParameterList.ContainsKey("exclude"))
								{
									((FieldSequenceDbTransform)rls).ExcludeString = bool.Parse(step.ParameterList["exclude"]);
								}
								if (step.ParameterList.ContainsKey("checkonly"))
								{
									((FieldSequenceDbTransform)rls).Checkonly = bool.Parse(step.ParameterList["checkonly"]);
								}
								if (step.ParameterList.ContainsKey("repsub"))
								{
									((FieldSequenceDbTransform)rls).RepSub = bool.Parse(step.ParameterList["repsub"]);
								}
								if (step.ParameterList.ContainsKey("nocheck"))
								{
									((FieldSequenceDbTransform)rls).NoCheck = bool.Parse(step.ParameterList["nocheck"]);
								}
								((FieldSequenceDbTransform)rls).Translation = step.TranslationTable;
								break;
							case "Function":
								rls = new FieldSequenceFunction { Name = step.Sequence };
								if (step.ParameterList.ContainsKey("function"))
								{
									((FieldSequenceFunction)rls).Function = step.ParameterList["function"];
								}
								// Parsed with the current culture; an invalid value throws during
								// construction.
								if (step.ParameterList.ContainsKey("tolerance"))
								{
									((FieldSequenceFunction)rls).Tolerance = decimal.Parse(step.ParameterList["tolerance"]);
								}
								break;
						}
						// Step names not listed above produce no sequence and are dropped from the
						// rule.
						if (rls != null) fldRule.Sequences.Add(rls);
					}
					// The same FieldRule instance is shared by every name in FieldNames, so
					// removing or disposing it for one name affects all of them.
					foreach (string fldName in normfield.FieldNames) dicofRules[fldName] = fldRule;
				}
			}
		}

		// cultures is a space separated list
		public void SetCultureList(string cultures)
		{
			// Passes the space-separated list to the date, amount and decimal parsers; the
			// non-negative type keeps its earlier culture setting.
			trace.WriteFine("BobFieldRuleTransform.SetCultureList cultures: " + cultures);

			m_Norm.setCultureList(normTypes["Date"], cultures);
			m_Norm.setCultureList(normTypes["Amount"], cultures);
			m_Norm.setCultureList(normTypes["Decimal"], cultures);

			// The list keeps the given order, which GetCulturedTranslate uses as priority; double
			// spaces yield empty entries.
			this.cultures = new List<string>(cultures.Split(' '));
		}
        
        /// <summary>
        /// Releases the rules and the NormOps and nulls the collections, so the instance cannot
        /// transform anything afterwards.
        /// </summary>
        public void Dispose()
		{
			if (cultures != null)
			{
				cultures.Clear();
				cultures = null;
			}
			if (FieldRules != null)
			{
				ClearRules();

				FieldRules = null;
			}
			if (m_Norm != null)
			{
				m_Norm.Dispose();
				m_Norm = null;
			}
			if (normTypes != null)
			{
				normTypes.Clear();
				normTypes = null;
			}
			if (translationTables != null)
			{
				translationTables.Clear();
				translationTables = null;
			}
		}
		/// <summary>
		/// Throws KeyNotFoundException when the step name is not a registered action point; a
		/// missing field name is ignored.
		/// </summary>
		public void Remove(NormField nf, string fieldName)
		{
			FieldRules[nf.StepName].Remove(fieldName);
		}
		public string Key { get; set; }

		/// <summary>
		/// Entry point for a single field or table with no extra arguments and the normal
		/// empty-value handling.
		/// </summary>
		public void Transform(IField inField, NormActionPoint actionpoint)
		{
			Transform(inField, actionpoint, new ListDictionary(), false);
		}
		/// <summary>
		/// A table is expanded row by row and each cell is looked up under table name plus cell
		/// name; a plain field uses its own name.
		/// </summary>
		private void Transform(IField inField, NormActionPoint actionpoint, ListDictionary fldArg, bool setStateEmpty)
		{
			if (inField is DrabeTix.Data.Xml.Table) // iterate over all table fields
			{
				string tableName = inField.Name;
				foreach (TableRow tr in ((DrabeTix.Data.Xml.Table)inField).Rows)
				{
					foreach (IField fld in tr.Fields) Transform(fld, tableName, actionpoint, fldArg, setStateEmpty);
				}
			}
			else // field
			{
				Transform(inField, "", actionpoint, fldArg, setStateEmpty);
			}
		}

		/// <summary>
		/// Runs every top-level field of the document through the same arguments, so fldArg
		/// settings such as limits or lookup sources apply to all of them.
		/// </summary>
		public void Transform(Document inDoc, NormActionPoint actionpoint, ListDictionary fldArg, bool setStateEmpty)
		{
			foreach (Field fld in inDoc.Fields)
			{
				// ExcludeFields is a comma-separated name list, e.g. "Total,Tax" skips those two
				// fields; names are compared exactly, with no trimming.
				if (fldArg.Contains("ExcludeFields") && ((string)fldArg["ExcludeFields"]).Split(',').Contains(fld.Name)) continue;
				Transform(fld, actionpoint, fldArg, setStateEmpty);
			}
		}

		public CultureInfo Transform(IField inField, string tableName, NormActionPoint actionpoint)
		{
			return Transform(inField, tableName, actionpoint, new ListDictionary(), false);
		}

		public CultureInfo Transform(IField inField, string tableName, NormActionPoint actionpoint, ListDictionary fldArg)
		{
			return Transform(inField, tableName, actionpoint, fldArg, false);
		}

		public CultureInfo Transform(IField inField, string tableName, NormActionPoint actionpoint, bool setStateEmpty)
		{
			return Transform(inField, tableName, actionpoint, new ListDictionary(), setStateEmpty);
		}

		/// <summary>
		/// Core step loop; returns the culture NormOps reported while parsing, or null if no Norm
		/// or NormFormat step set it.
		/// </summary>
		private CultureInfo Transform(IField inField, string tableName, NormActionPoint actionpoint, ListDictionary fldArg, bool setStateEmpty)
		{
			CultureInfo culture = null;
			string tableplusfieldname = tableName + inField.Name;
			// Empty values skip all rules: with setStateEmpty they become NotNull, otherwise a
			// "NotNull" annotation marks them Changed and an absent one marks them Empty.
			if (String.IsNullOrEmpty(inField.Value))
			{
				if (setStateEmpty) inField.State = DataState.NotNull;
				else inField.State = (inField.Annotations["NotNull"] == null) ? DataState.Empty : DataState.Changed;
				return culture;
			}
			bool fieldNormed;
			bool fieldEmpty;
			bool fieldSetState;
			string sNormedString = "";
			DataState returnvalue = DataState.NotNormed;
			Annotation pStep;
			Dictionary<string, FieldRule> cL = null;
			// Picks the confirmed rule set only for fields annotated Confirmed="true", then the
			// customer set, and last the operator set; the operator set is chosen even if it has
			// no rule for this field, which then leaves the field untouched.
			pStep = inField.Annotations["Confirmed"];
			if (pStep != null && pStep.Value == "true" &&
				FieldRules.ContainsKey(actionpoint.ToString() + "_Conf") && FieldRules[actionpoint.ToString() + "_Conf"].ContainsKey(tableplusfieldname))
			{
				// Confirmed rule first valid option
				cL = FieldRules[actionpoint.ToString() + "_Conf"];
			}
			else if (FieldRules.ContainsKey(actionpoint.ToString() + "_Cust") && FieldRules[actionpoint.ToString() + "_Cust"].ContainsKey(tableplusfieldname))
			{
				// Customer rule next valid option
				cL = FieldRules[actionpoint.ToString() + "_Cust"];
			}
			else if (FieldRules.ContainsKey(actionpoint.ToString()))
			{
				// Operator rule last valid option
				cL = FieldRules[actionpoint.ToString()];
			}
			if (cL != null)
			{
				Dictionary<string, FieldRule> rules = cL; // dictionary of all FieldRules for selected action point 
				if (rules.ContainsKey(tableplusfieldname))
				{
					FieldRule rule = rules[tableplusfieldname];
					if (rule != null)
					{
						// leadingor stays true until the first processed step, so a field that is
						// already Changed when the rule starts is left alone unless the rule
						// begins with Or or Set.
						bool leadingor = true;
						// Set by NormFormat to the format culture name and later read by
						// CheckColumnSum and Function as the culture for parsing numbers.
						string orgValue = "";
						foreach (RuleSequence paramSubSec in rule.Sequences) // get all sequences for a rule
						{
							trace.WriteFiner("Applying norm rule " + paramSubSec.Name);
							// Within a rule, Empty means the last step passed and Changed means it
							// failed; any other state means no step has decided yet.
							fieldNormed = inField.State == DataState.Changed;
							fieldEmpty = inField.State == DataState.Empty;
							fieldSetState = paramSubSec.Name == "Or" || paramSubSec.Name == "Set";
							// Returns at once when a field arrives already Changed and the rule's
							// first step is an ordinary step.
							if (leadingor && fieldNormed && !fieldSetState) return culture;
							// An Or or Set reached while no step has decided yet (e.g. still
							// NotNormed) ends the rule.
							if (!fieldNormed && !fieldEmpty && fieldSetState) break;

							// After a failure, ordinary steps are skipped until an Or or Set;
							// after a pass, every step runs.
							if (!fieldNormed || fieldSetState) //process only if field is not already normed
							{
								// A failure followed by Or or Set resets to Empty so the next
								// alternative starts clean, e.g. [Regex, Or, Norm] with a failing
								// Regex goes on to Norm.
								if (fieldNormed && fieldSetState) inField.State = DataState.Empty;
								if (fieldEmpty && !fieldSetState) inField.State = DataState.Empty;
								// A passing branch followed by Or or Set ends the rule, so later
								// alternatives never override a success.
								if (fieldEmpty && fieldSetState) break;

								trace.WriteFiner(String.Format("to norm ({0}) : {1}", tableplusfieldname, inField.Value));
								int limitresult = 0;
								switch (paramSubSec.Name)
								{
									// Removes every occurrence of the configured characters and
									// leaves the state unchanged.
									case "DelCChar":
										if (((FieldSequenceDelCChar)paramSubSec).delcchar != null)
										{
											string oldStr = inField.Value;
											StringBuilder newStr = new StringBuilder();
											for (int i = 0; i < oldStr.Length; i++)
											{
												if (!((FieldSequenceDelCChar)paramSubSec).delcchar.Contains(oldStr[i])) newStr.Append(oldStr[i]);
											}
											inField.Value = newStr.ToString();
										}
										break;
									case "Or":
										trace.WriteFiner("  Or");
										break;
									// Forces the configured state; Set only runs after a failure,
									// because a passed branch stops at the earlier check.
									case "Set":
										inField.State = ((FieldSequenceSet)paramSubSec).State;
										trace.WriteFiner("  Set state" + inField.State.ToString());
										break;
									case "TransChars":
										string fromChars = ((FieldSequenceTransChars)paramSubSec).fromChars;
										string toChars = ((FieldSequenceTransChars)paramSubSec).toChars;
										string start = ((FieldSequenceTransChars)paramSubSec).start;
										string length = ((FieldSequenceTransChars)paramSubSec).length;
										// Positions are 1-based; with no start the translation
										// covers the whole value, e.g. "ABCDE" gives start 1 and
										// length 5.
										int itStart = 1;
										if (start != null) itStart = System.Convert.ToInt32(start);
										int itLen = inField.Value.Length - itStart + 1;
										if (length != null) itLen = length.Length;

										if (fromChars != null && toChars != null)
										{
											inField.Value = m_Norm.translateSubstring(inField.Value, fromChars, toChars, itStart, itLen);
											trace.WriteFiner("  translate " + inField.Value + " " + fromChars + " " + toChars + "   " + itStart + " " + itLen);
										}
										break;
									// Compares this field's number with the sum of a column in
									// another table of the document; with no document or table the
									// check counts as passed.
									case "CheckColumnSum":
										string clmnName = ((FieldSequenceCheckColumnSum)paramSubSec).Column;
										if (clmnName != null)
										{
											bool sumStatus = true;
											Document doc = null;
											if(fldArg.Contains("document"))
											{
												doc = (Document)fldArg["document"];
											}
											else if (inField.ParentDocument != null)
											{
												doc = inField.ParentDocument;
											}
											if(doc != null)
											{
												DrabeTix.Data.Xml.Table table = doc.Fields[((FieldSequenceCheckColumnSum)paramSubSec).TableName] as DrabeTix.Data.Xml.Table;
												// orgValue supplies the number culture, so a
												// preceding NormFormat step decides whether "1.234"
												// reads as one thousand or as one point two.
												if (table != null) sumStatus = checksumcolumn(inField, table, clmnName, orgValue, ((FieldSequenceCheckColumnSum)paramSubSec).Tolerance);
											}
											// Empty when the sums agree within tolerance, Changed
											// otherwise.
											inField.State = sumStatus ? DataState.Empty : DataState.Changed;
											trace.WriteFiner("  CheckColumnSum " + inField.State.ToString() + " " + inField.Value + " " + clmnName);
										}
										break;
									// An unknown method name leaves check false and marks the
									// field Changed.
									case "Checksum":
										string checkmethod = ((FieldSequenceCheckSum)paramSubSec).Method;
										if (checkmethod != null)
										{
											bool check = false;
											switch (checkmethod)
											{
												case "modulo10_FI":
													check = modulo10_FI(inField);
													break;
												case "modulo10_NO_SE":
													check = modulo10_NO_SE(inField);
													break;
												case "modulo11_NO_SE":
													check = modulo11_NO_SE(inField);
													break;
											}
											inField.State = check ? DataState.Empty : DataState.Changed;
											trace.WriteFiner("  Checksum " + inField.State.ToString() + " " + inField.Value + " " + checkmethod);
										}
										break;
									case "Regex":
										string pattern = ((FieldSequenceRegex)paramSubSec).pattern;
										string replacement = ((FieldSequenceRegex)paramSubSec).replacement;
										string stateMatch = ((FieldSequenceRegex)paramSubSec).stateMatch;
										string stateNoMatch = ((FieldSequenceRegex)paramSubSec).stateNoMatch;
										if (pattern != null && replacement != null)
										{
											// normalizeReg reports match or no match through its
											// NormOps state, mapped by stateDS2DM; only a match
											// writes the rewritten value back.
											returnvalue = stateDS2DM(m_Norm.normalizeReg(inField.Value, ref sNormedString, pattern, replacement));
											if (returnvalue == DataState.Empty)
											{
												inField.Value = sNormedString;
												// An explicit match or no-match state replaces the
												// computed one, and "noChange" keeps whatever state
												// the field had.
												if (stateMatch == null) inField.State = returnvalue;
												else if (stateMatch != "noChange") inField.State = stateDS2DM_legacy(stateMatch);
											}
											else
											{
												if (stateNoMatch == null) inField.State = returnvalue;
												else if (stateNoMatch != "noChange") inField.State = stateDS2DM_legacy(stateNoMatch);
											}
											trace.WriteFiner("  normalizeReg " + inField.State.ToString() + " " + inField.Value + " " + sNormedString + "   " + pattern + " " + replacement);
										}
										break;
									case "Norm":
										string type = ((FieldSequenceNormFormat)paramSubSec).type;
										string parseculturelist = "";
										// The rule's own culture list overrides one passed in
										// fldArg.
										if (fldArg.Contains("parseCultList")) parseculturelist = (string)fldArg["parseCultList"];
										if (((FieldSequenceNormFormat)paramSubSec).parseculturelist != null) parseculturelist = ((FieldSequenceNormFormat)paramSubSec).parseculturelist;
										if (type != null)
										{
											if (type == "Date" )
											{
												// Limits are pushed into NormOps before parsing so
												// it can apply them during normalize2.
												m_Norm.DateUpperLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).upperlimit, "upper", inField);
												m_Norm.DateLowerLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).lowerlimit, "lower", inField);
											}
											returnvalue = stateDS2DM(m_Norm.normalize2(normTypes[type], inField.Value, ref sNormedString, parseculturelist, out culture));
											if (type == "Date" && sNormedString != "")
											{
												// Rewrites the normalised date from yyyy-MM-dd order
												// to dd.MM.yyyy by swapping the three groups.
												m_Norm.normalizeReg(sNormedString, ref sNormedString, @"(\d{4})-(\d{2})-(\d{2})", "$3.$2.$1");
											}
											inField.State = returnvalue;
											if (inField.State == DataState.Empty)
											{
												if (type == "Date")
												{
													// For dates the value is written only if it lies
													// within the limits; otherwise the field becomes
													// Changed.
													limitresult = HandleDateLimits(inField, fldArg, sNormedString, paramSubSec, limitresult);
												}
												else
												{
													inField.Value = sNormedString;
												}
											}
											trace.WriteFiner("  Norm " + inField.State.ToString() + " " + type + " " + inField.Value);
										}
										break;
									// Like Norm, but the output is also formatted with a format
									// string and culture.
									case "NormFormat":
										type = ((FieldSequenceNormFormat)paramSubSec).type;
										parseculturelist = "";
										if (fldArg.Contains("parseCultList")) parseculturelist = (string)fldArg["parseCultList"];
										if (((FieldSequenceNormFormat)paramSubSec).parseculturelist != null) parseculturelist = ((FieldSequenceNormFormat)paramSubSec).parseculturelist;
										string format = ((FieldSequenceNormFormat)paramSubSec).format;
										// Unlike the culture list, a format passed in fldArg takes
										// precedence over the rule's format.
										if (fldArg.Contains("format")) format = (string)fldArg["format"];
										CultureInfo formatculture = null;
										// formatCult in fldArg may be a culture name or a
										// CultureInfo; the rule's own setting below overrides
										// either.
										if (fldArg.Contains("formatCult"))
										{
											if ((fldArg["formatCult"]) is string) formatculture = new CultureInfo((string)fldArg["formatCult"]);
											else formatculture = (CultureInfo)fldArg["formatCult"];
										} 
										if (((FieldSequenceNormFormat)paramSubSec).formatculture != null)
										{
											string paramCult = ((FieldSequenceNormFormat)paramSubSec).formatculture;
											// "login-SAP" selects the culture from the
											// three-argument constructor when one was given, "IVL"
											// selects the adjusted invariant culture, and any
											// other value is treated as a culture name.
											if (saploginCulture != null && paramCult == "login-SAP") formatculture = saploginCulture;
											else if (paramCult == "IVL") formatculture = invariantCulture;
											else formatculture = new CultureInfo(((FieldSequenceNormFormat)paramSubSec).formatculture);
										}
										orgValue = formatculture == null ? "" : formatculture.Name;
										if (type != null)
										{
											if (type == "Date" )
											{
												m_Norm.DateUpperLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).upperlimit, "upper", inField);
					
												m_Norm.DateLowerLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).lowerlimit, "lower", inField);
											}

											returnvalue = stateDS2DM(m_Norm.normalizeFormat(normTypes[type], inField.Value, ref sNormedString, format, parseculturelist, formatculture, out culture));
											inField.State = returnvalue;
											if (inField.State == DataState.Empty)
											{
												// The limit check needs the parsed DateTime from
												// NormOps; without it the formatted string is
												// written unchecked.
												if (type == "Date" && m_Norm.NormedDataObj !=null)
												{
													limitresult = HandleDateLimits(inField, fldArg, sNormedString, paramSubSec, limitresult);
												}
												else
												{
													inField.Value = sNormedString;
												}
											}
											else if (inField.Annotations["limitReached"] != null)
											{
												// A failed parse resets an earlier limit annotation
												// so it does not report a stale limit.
												inField.Annotations["limitReached"].Value = "false";
											}
										trace.WriteFiner("  NormFormat " + inField.State.ToString() + " " + type + " " + inField.Value);
										}
										break;
									// Checks whether the value exists in a source given in fldArg
									// under the rule's ref name; the source's type decides how the
									// check is done.
									case "dbContains":
										string dbRef = ((FieldSequenceDbContains)paramSubSec).Ref;
										if (dbRef != null)
										{
											if (fldArg != null && fldArg.Contains(dbRef))
											{
                                                // A string source is passed to NormOps.dbContains; a
                                                // NormOps source runs its own extract lookup, which
                                                // also fills sNormedString.
                                                if (fldArg[dbRef].GetType() == typeof(string))
                                                {
                                                    returnvalue = stateDS2DM(m_Norm.dbContains((string)fldArg[dbRef], inField.Value));
                                                }
                                                if (fldArg[dbRef].GetType() == typeof(CymeVio.NormOps))
                                                {
                                                    returnvalue = stateDS2DM(
                                                        ((CymeVio.NormOps) fldArg[dbRef])
                                                            .lookupDbExtract(inField.Value, out sNormedString));
                                                }
                                                // An SqlConnection source checks for a row whose
                                                // ORDERID equals the value in the table named by
                                                // fldArg["PositionsTable"]; the table name is quoted
                                                // as an identifier and the value is sent as a
                                                // parameter. Any row makes the check pass.
                                                if (fldArg[dbRef].GetType() == typeof(SqlConnection))
                                                {
	                                                using (var qb = new SqlCommandBuilder())
	                                                {
		                                                using (var dbCommand = new SqlCommand(
			                                                "SELECT * FROM " + qb.QuoteIdentifier((string) fldArg["PositionsTable"]) +
			                                                " WHERE (ORDERID = @P1 )", (SqlConnection) fldArg[dbRef]))
		                                                {
			                                                dbCommand.Parameters.AddWithValue("@P1", inField.Value);
			                                                using (var resultDataReader = dbCommand.ExecuteReader())
			                                                {
				                                                returnvalue = resultDataReader.HasRows ? DataState.Empty : DataState.Changed;
			                                                }
		                                                }
	                                                }
                                                }
												// The state changes only for the three supported
												// source types; any other object leaves the field as
												// it was.
												if (fldArg[dbRef].GetType() == typeof(string) || fldArg[dbRef].GetType() == typeof(CymeVio.NormOps) || fldArg[dbRef].GetType() == typeof(SqlConnection))
												{
													inField.State = returnvalue;
													trace.WriteFiner("  dbContains " + inField.State.ToString() + " " + inField.Value);
												}
											}
											else trace.WriteFiner("  dbContains " + dbRef + " does not exist in parameter list fldArg");
										}
										break;
									// Translates the value through a table; the ref is lower-cased
									// to match the keys of translationTables, and a table found
									// there is used instead of fldArg.
									case "dbTransform":
										dbRef = ((FieldSequenceDbTransform)paramSubSec).Ref.ToLower();
										XmlDocument translationTable = null;
										if (translationTables.ContainsKey(dbRef))
										{
											translationTable = translationTables[dbRef];
										}
										bool checkonly = ((FieldSequenceDbTransform)paramSubSec).Checkonly;
										bool substring = ((FieldSequenceDbTransform)paramSubSec).AllowSubString;
										bool exclude = ((FieldSequenceDbTransform)paramSubSec).ExcludeString;
										bool repsub = ((FieldSequenceDbTransform)paramSubSec).RepSub;
										bool noCheck = ((FieldSequenceDbTransform)paramSubSec).NoCheck;
										if (dbRef != null || translationTable != null)
										{
											if (fldArg != null)
											{
												string orgString = "";
												if (translationTable != null)
												{
													// orgString receives the matched source text, or
													// stays empty when a substring search finds nothing.
													DbTransform(inField, ref sNormedString, ref orgString, ref returnvalue, substring, repsub, translationTable, cultures);
													trace.WriteFinest(String.Format("dbTransform replaces {0} by {1}", orgString, sNormedString));
													// nocheck makes an unmatched value count as passed.
													if (noCheck)
													{
														returnvalue = DataState.Empty;
													}
													if (!repsub)
                                                    {
														// With no substring match the value passes
														// unchanged.
														if (orgString.Length == 0)
														{
															sNormedString = inField.Value;
															returnvalue = DataState.Empty;
														}
														else if (exclude)
														{
															// exclude deletes the matched text instead of
															// translating it, e.g. "ABC Ltd" with From "Ltd"
															// becomes "ABC ".
															sNormedString = inField.Value.Replace(orgString, "");
															returnvalue = DataState.Empty;
														}
														else
														{
															// Otherwise only the matched part is replaced, e.g.
															// "ABC Ltd" with Ltd→Limited becomes "ABC Limited";
															// in whole-value mode orgString is the whole value,
															// so the result is the translation itself.
															sNormedString = inField.Value.Replace(orgString, sNormedString);
														}
													}
												}
												else
												{
													if (fldArg.Contains(dbRef))
													{
														if (fldArg[dbRef].GetType() == typeof(string))
														{
															returnvalue = stateDS2DM(m_Norm.dbContains((string)fldArg[dbRef], inField.Value));
														}
														if (fldArg[dbRef].GetType() == typeof(CymeVio.NormOps))
														{
															returnvalue = stateDS2DM(
																((CymeVio.NormOps)fldArg[dbRef])
																	.lookupDbExtract(inField.Value, out sNormedString));
														}

														// An XmlDocument passed in fldArg is used like a
														// table from translationTables; with exclude the
														// lookup runs again and the matched text is removed
														// from the value.
														if (fldArg[dbRef].GetType() == typeof(XmlDocument))
														{
															XmlDocument translationDoc = (XmlDocument)fldArg[dbRef];
															DbTransform(inField, ref sNormedString, ref orgString, ref returnvalue, substring, repsub, translationDoc, cultures);
															if (exclude)
															{
																XmlDocument translationDocExclude = (XmlDocument)fldArg[dbRef];

																DbTransform(inField, ref sNormedString, ref orgString, ref returnvalue, substring, repsub, translationDocExclude, cultures);
																if (exclude && !string.IsNullOrEmpty(orgString))
																{
																	sNormedString = inField.Value.Replace(orgString, "");
																}
															}
														}
													}
												}
												// State and value are written unless the fldArg
												// entry is of another type, such as an
												// SqlConnection.
												if (!fldArg.Contains(dbRef) || fldArg[dbRef].GetType() == typeof(string) || fldArg[dbRef].GetType() == typeof(CymeVio.NormOps) || fldArg[dbRef].GetType() == typeof(XmlDocument))
												{
													inField.State = returnvalue;
													// checkonly sets the state but keeps the original
													// text.
													if (!checkonly && inField.State == DataState.Empty) inField.Value = sNormedString;
													trace.WriteFiner("  dbTransform " + inField.State.ToString() + " " + inField.Value);
												}
											}
											else
											{
												trace.WriteFiner("  dbTransform " + dbRef + " does not exist in parameter list fldArg");
											}
										}
										break;
									// Evaluates an equation such as "<Net>+<Tax>=<Gross>" across
									// document fields and records a failure in an "EquationFail"
									// annotation.
									case "Function":
										string function = ((FieldSequenceFunction)paramSubSec).Function;
										decimal tolerance = ((FieldSequenceFunction)paramSubSec).Tolerance;
										if (function != null)
										{
											bool functionStatus = true;
											Document doc = null;
											// Looks for the document in fldArg first, then the
											// field's parent document, and last the first document
											// under the data pool's root.
											if (fldArg.Contains("document")) doc = (Document)fldArg["document"];
											else if (inField.ParentDocument != null) doc = inField.ParentDocument;
											else doc = ((Field)inField.OwnerDataPool.RootNode).Documents[0];
											int rowindex = -1;
											// Inside a table row the row's index limits
											// "Table!Column" terms to that row; -1 means whole
											// columns are summed.
											if (fldArg.Contains("rowindex")) rowindex = (int)fldArg["rowindex"];
											else if (inField.ParentNode != null && inField.ParentNode.ParentNode != null && inField.ParentNode.ParentNode is DrabeTix.Data.Xml.Table)
											{
												DrabeTix.Data.Xml.Table table = inField.ParentNode.ParentNode as DrabeTix.Data.Xml.Table;
												TableRow row = inField.ParentNode as TableRow;
												rowindex = table.Rows.IndexOf(row);
											}
											if(doc != null)
											{
												string errMsg;
												functionStatus = CheckFunction(doc, function, rowindex, tolerance, orgValue, out errMsg);
												// The annotation is removed on success and added or
												// overwritten with "left≠right" or
												// "<ErrorsOnFields>" on failure.
												Annotation equationFailAnnotation = inField.Annotations["EquationFail"];
												if (functionStatus)
												{
													if (equationFailAnnotation != null) inField.Annotations.Remove(equationFailAnnotation);
												}
												else if (equationFailAnnotation == null)
												{
													inField.Annotations.Add(new Annotation(inField.OwnerDataPool, "EquationFail", errMsg));
												}                                          
												else
												{
													equationFailAnnotation.Value = errMsg;
												}
											}
											inField.State = functionStatus ? DataState.Empty : DataState.Changed;
											trace.WriteFiner("  CheckFunction " + inField.State.ToString() + " " + inField.Value);
										}
										break;


								}
								// Set only after a step has run, so a step skipped by the state
								// checks does not count as the first step.
								leadingor = false;
							}
							else continue;
						}
					}
				}
			}
			return culture;
		}

		/// <summary>
		/// Runs one field with empty arguments and no table prefix.
		/// </summary>
		public void TransformSingleField_3(Field inField, NormActionPoint actionpoint)
		{
			ListDictionary fieldArguments = new ListDictionary();
			Transform(inField, "", actionpoint, fieldArguments);
		}
		/// <summary>
		/// Returns true when the column sum is within tol of the field's number; otherwise it
		/// writes the sum and the difference (field minus sum) as "columnSum" and "columnDiff"
		/// annotations in the given culture.
		/// </summary>
		public static bool checksumcolumn(IField field, DrabeTix.Data.Xml.Table table, string column, string formatCulture, decimal tol)
		{
			bool state = false;
			decimal columnsum = default(decimal);
			Annotation columnSumAnnotation = field.Annotations["columnSum"];
			Annotation columnDiffAnnotation = field.Annotations["columnDiff"];
			// An empty culture name, as left by the invariant culture, falls back to en-US.
			if (formatCulture == string.Empty) formatCulture = "en-US";
			decimal docValue;
			// A field value that cannot be parsed returns false and leaves the annotations
			// untouched.
			if (decimal.TryParse(field.Value, NumberStyles.Any, new CultureInfo(formatCulture), out docValue))
			{
				foreach (TableRow row in table.Rows)
				{
					IField f = row.Fields[column];
					decimal value;
					// Rows without the column or with a non-numeric cell add nothing to the sum.
					if (f != null && decimal.TryParse(f.Value, NumberStyles.Any, new CultureInfo(formatCulture), out value))
						columnsum += value;
				}
				if (Math.Abs(columnsum - docValue) <= tol)
				{
					if (columnSumAnnotation != null) field.Annotations.Remove(columnSumAnnotation);
					if (columnDiffAnnotation != null) field.Annotations.Remove(columnDiffAnnotation);
					state = true;
				}
				else
				{
					if (columnSumAnnotation == null)
					{
						columnSumAnnotation = new Annotation(field.OwnerDataPool, "columnSum");
						field.Annotations.Add(columnSumAnnotation);
					}
					columnSumAnnotation.Value = string.Format(new CultureInfo(formatCulture), "{0:N}", columnsum);
					if (columnDiffAnnotation == null)
					{
						columnDiffAnnotation = new Annotation(field.OwnerDataPool, "columnDiff");
						field.Annotations.Add(columnDiffAnnotation);
					}
					columnDiffAnnotation.Value = string.Format(new CultureInfo(formatCulture), "{0:N}", docValue - columnsum);
				}
			}
			return state;
		}
		public static bool modulo10_NO_SE(IField field)
		{
			// Accepts 5 to 25 digits, or up to 24 digits followed by '-'; the last character must
			// equal the computed check character.
			if (!Regex.IsMatch(field.Value, @"^((\d{5,25})|(\d{5,24}\-))$")) return false;
			return field.Value.EndsWith(modulo10_NO_SE(field.Value));
		}
		public static bool modulo11_NO_SE(IField field)
		{
			if (!Regex.IsMatch(field.Value, @"^((\d{5,25})|(\d{5,24}\-))$")) return false;
			return field.Value.EndsWith(modulo11_NO_SE(field.Value));
		}
		public static bool modulo10_FI(IField field)
		{
			if (!Regex.IsMatch(field.Value, @"^((\d{5,20})|(\d{5,20}\-))$")) return false;
			return field.Value.EndsWith(modulo10_FI(field.Value));
		}
		/// <summary>
		/// Pads to 25 characters and weights the first 24 alternately 1 and 2 from the left; the
		/// 25th, the check position, is not summed.
		/// </summary>
		private static string modulo10_NO_SE(string num)
		{
			string num25 = num.PadLeft(25, '0');
			int sum = 0;
			int[] mtable = {
							   1,2,1,2,1,2,1,2,1,2,
							   1,2,1,2,1,2,1,2,1,2,
							   1,2,1,2
						   };
			// Used in place of the digit when the weight is 2, e.g. digit 7 adds ctable[7] = 5.
			int[] ctable = {
							   0,2,4,6,8,1,3,5,7,9
						   };
			for (int i = 0; i < 24; i++)
			{
				int m = mtable[i];
				int n = int.Parse(num25[i].ToString());
				if (m == 1)
					sum += n;
				else
				{
					int t = ctable[n];
					sum += t;
				}
			}
			// Distance to the next multiple of ten, 0 to 9, e.g. sum 23 gives 30 - 23 = 7.
			return (((sum + 9) / 10) * 10 - sum).ToString();
		}
		private static string modulo10_FI(string num)
		{
			// Pads to 20 characters and weights the first 19 with the repeating 7,1,3 table; a
			// trailing '-' lies past those 19 and is never parsed.
			string num20 = num.PadLeft(20, '0');
			int sum = 0;
			int[] multable = {
							 7,1,3,7,1,3,7,1,3,7,
							 1,3,7,1,3,7,1,3,7,1
						 };
			for (int i = 0; i < 19; i++)
			{
				int m = multable[i];
				int n = int.Parse(num20[i].ToString());
				sum += m * n;
			}
			return (((sum + 9) / 10) * 10 - sum).ToString();
		}
		private static string modulo11_NO_SE(string num)
		{
			// Weights the first 24 of 25 padded characters with the repeating 7..2 table.
			string num25 = num.PadLeft(25, '0');
			int sum = 0;
			int[] mtable = {
							   7,6,5,4,3,2,
							   7,6,5,4,3,2,
							   7,6,5,4,3,2,
							   7,6,5,4,3,2
						   };
			string dgt = "";
			for (int i = 0; i < 24; i++)
			{
				int m = mtable[i];
				int n = int.Parse(num25[i].ToString());
				sum += m * n;
			}
			// Distance to the next multiple of eleven, 0 to 10, e.g. sum 100 gives 110 - 100 = 10
			// and sum 99 gives 0.
			int csum = (((sum + 10) / 11) * 11) - sum;
			// A result of 10 has no single digit and is shown as "-".
			if (csum == 10)
				dgt = "-";
			else
				dgt = ((csum % 10).ToString());
			return dgt;
		}
		// NormOps reports dsDone and dsDirty; the rule steps read a passed step as Empty and a failed one as Changed.
		private static DataState stateDS2DM(DataState ds)
		{
			return ds == DataState.dsDone ? DataState.Empty : ds == DataState.dsDirty ? DataState.Changed : ds;
		}
		/// <summary>
		/// Maps a numeric state code to a DataState; unlisted codes give NotNormed and non-numeric
		/// text throws FormatException.
		/// </summary>
		public static DataState stateDS2DM_legacy(string DSstate)
		{
			switch (System.Convert.ToInt32(DSstate))
			{
				case 0: return DataState.NotNormed;
				case 1: return DataState.Empty;
				case 2: return DataState.NotNull;
				case 4: return DataState.ForeignObject;
				case 8: return DataState.Changed;
				case 16: return DataState.Suspicious;
				default: return DataState.NotNormed;
			}
		}
		/// <summary>
		/// Recomputes both limits, compares the parsed date from NormOps against them, and returns
		/// -1 for below, 1 for above or 0 for inside.
		/// </summary>
		private int HandleDateLimits(IField inField, ListDictionary fldArg, string sNormedString, RuleSequence paramSubSec, int limitresult)
		{
			DateTime upperLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).upperlimit, "upper", inField);
			DateTime lowerLimit = ParseDateLimit(fldArg, ((FieldSequenceNormFormat)paramSubSec).lowerlimit, "lower", inField);

			// Within limits the normalised text is written; outside, the field is marked Changed
			// and keeps its original text.
			if ((limitresult = CheckDateLimits((DateTime)m_Norm.NormedDataObj, lowerLimit, upperLimit)) != 0)
			{
				inField.State = DataState.Changed;
			}
			else
			{
				inField.Value = sNormedString;
			}
			string result;
			// The "limitReached" annotation is always written, as "upper", "lower" or "false".
			if (limitresult > 0) result = "upper";
			else if (limitresult < 0) result = "lower";
			else result = "false";

			if (inField.Annotations["limitReached"] != null)
			{
				inField.Annotations["limitReached"].Value = result;
			}
			else
			{
				inField.Annotations.Add(new Annotation(inField.OwnerDataPool, "limitReached", result));
			}
			return limitresult;
		}
		//------------------------------------------------------------------------
		// Parse Upper/Lower
		//------------------------------------------------------------------------
		public static DateTime ParseDateLimit(ListDictionary fldArg, string limit, string limitName, IField inField)
		{
			// A limit in fldArg under "upper-limit" or "lower-limit" takes precedence over the
			// rule's own limit.
			string upperStr = "";
			// esist attribute in fldArg Dictionary
			if (fldArg.Contains(limitName + "-limit"))
			{
				upperStr = (string)fldArg[limitName + "-limit"];
			}
			// exist normFormat step in norming rule
			else
			{
				upperStr = limit;
			}
			// Failing both, fldArg may hold a Hashtable under the field name with keys such as
			// "UpperRelative", "DaysUpperLimit" and "DateUpperLimit"; a relative limit becomes a
			// day count and an absolute one a de-DE date string.
			if(string.IsNullOrEmpty(upperStr) && fldArg[inField.Name] != null)
            {
				Hashtable pValues = (Hashtable)fldArg[inField.Name];
				string lName = char.ToUpper(limitName[0]) + limitName.Substring(1);
				CultureInfo lCult = new CultureInfo("de-DE");
				if ((bool)pValues[lName + "Relative"])
				{
					upperStr = ((int)pValues["Days" + lName + "Limit"]).ToString(lCult);
				}
				else
				{
					upperStr = ((DateTime)pValues["Date" + lName + "Limit"]).ToString(lCult);
				}
			}
			return GetDateTime(upperStr);
		}
		//------------------------------------------------------------------------
		// Get date from upper string
		//------------------------------------------------------------------------
		private static DateTime GetDateTime(string limit)
		{
			DateTime pReturnValue =new DateTime();
			// Text is tried first as a de-DE date, then as a whole number of days from now;
			// anything else gives MinValue, which means no limit.
			if (!DateTime.TryParse(limit, new CultureInfo("de-DE"), DateTimeStyles.None, out pReturnValue))
			{
				int days;
				if (int.TryParse(limit, out days))
				{
					pReturnValue = DateTime.Now.AddDays(days);
				}
				else
				{
					pReturnValue = DateTime.MinValue;
				}
			}
			return pReturnValue;
		}
		//------------------------------------------------------------------------
		// Compare field value with lower and upper limit
		//------------------------------------------------------------------------
		public static int CheckDateLimits(DateTime fldvalue, DateTime lowerLimit, DateTime upperLimit)
		{
			// A limit equal to MinValue is ignored; when both tests fail the upper result
			// overwrites the lower.
			int returnValue = 0;
			if (lowerLimit > DateTime.MinValue && fldvalue < lowerLimit)
			{
				returnValue = -1;
			}
			if (upperLimit > DateTime.MinValue && fldvalue > upperLimit)
			{
				returnValue = 1;
			}
			return returnValue;
		}
		/// <summary>
		/// Among translations for the same source text that carry a Culture attribute, picks the
		/// one whose culture is earliest in the list; it returns the To attribute when def is an
		/// attribute and the element otherwise.
		/// </summary>
		private static XmlNode GetCulturedTranslate(XmlNode doc, string from, List<string> cultures, XmlNode def)
		{
			XmlNode result = def;
			XmlNodeList nList = doc.SelectNodes("/*/Translate[@From=" + XPathLiteral(from) + "][@Culture]");
			List<int> cultureCountList = new List<int>();
			foreach (XmlNode node in nList)
			{
				string nodeCulture = node.Attributes["Culture"].Value;
				int nodeCultureCount = cultures.IndexOf(nodeCulture);
				if (nodeCultureCount >= 0)
				{
					cultureCountList.Add(nodeCultureCount);
				}
			}

			// With zero or one matching culture the default node is returned unchanged.
			if (cultureCountList.Count > 1)
			{
				cultureCountList.Sort();
				string xPathList = "/*/Translate[@From=" + XPathLiteral(from) + "][@Culture='" + cultures[cultureCountList[0]] + "']";
				if (def is XmlAttribute)
				{
					xPathList = "/*/Translate[@From=" + XPathLiteral(from) + "][@Culture='" + cultures[cultureCountList[0]] + "']/@To";
				}
				result = doc.SelectSingleNode(xPathList);
			}
			return result;
		}
		//------------------------------------------------------------------------
		// Translation Table oder DOM
		//------------------------------------------------------------------------
		private static void DbTransform(IField inField, ref string sNormedString, ref string orgValue, ref DataState StateDS, bool substring, bool repsub, XmlNode doc, List<string> cultures)
		{
			// Empty input leaves all outputs untouched.
			if (inField.Value == "") return;
			// Substring mode takes the first Translate entry, in XmlNodeComparer order, whose From
			// text occurs anywhere in the value, and starts from Changed until a match is found.
			if (substring)
			{
				List<XmlNode> nds = doc.SelectNodes("/*/Translate").Cast<XmlNode>().ToList();
				nds.Sort(new XmlNodeComparer());
				StateDS = DataState.Changed;
				foreach (XmlNode nd in nds)
				{
					if (inField.Value.Contains(nd.Attributes["From"].Value))
					{
						XmlNode n = nd as XmlNode;
						if(n.Attributes["Culture"] != null)
						{
							n = GetCulturedTranslate(doc, nd.Attributes["From"].Value, cultures, n);
						}
						// repsub returns the whole value with the match replaced and reports the
						// whole value as the original.
						if (repsub)
						{
							sNormedString = inField.Value.Replace(n.Attributes["From"].Value, n.Attributes["To"].Value);
							orgValue = inField.Value;
							StateDS = DataState.Empty;
							return;
						}
						// Without repsub only the To text is returned, and the caller replaces the
						// matched part.
						sNormedString = n.Attributes["To"].Value;
						orgValue = n.Attributes["From"].Value;
						StateDS = DataState.Empty;
						return;
					}
				}
			}
			else
			{
				// Whole-value mode reports the entire value as the matched text.
				orgValue = inField.Value;
				// using "'" in xPath requires a quoted literal
				string xPathValue = XPathLiteral(inField.Value);
				// Lookup order: exact Translate From, currency text to iso, alternative text to
				// isocode, then the same three ignoring case.
				XmlNode node = SecureSelectSingleNode(
					doc,
					"/*/Translate[@From=" + xPathValue + "]/@To",
					substring,
					ref orgValue);
				if (node != null)
				{
					node = GetCulturedTranslate(doc, inField.Value, cultures, node);
				}
				else
				{
					node = SecureSelectSingleNode(
						doc,
						"/*/currency[text()=" + xPathValue + "]/@iso",
						substring,
						ref orgValue);
				}
				if (node == null)
				{
					node = SecureSelectSingleNode(
						doc,
						"/*/alternative[text()=" + xPathValue + "]/@isocode",
						substring,
						ref orgValue);
				}
				// The case-insensitive searches fold only ASCII a–z, so other letters must match
				// exactly.
				if (node == null)
				{
					node = SecureSelectSingleNode(
						doc,
						"/*/Translate[translate(@From,'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@To",
						substring,
						ref orgValue);
				}
				if (node == null)
				{
					node = SecureSelectSingleNode(
						doc,
						"/*/currency[translate(text(),'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@iso",
						substring,
						ref orgValue);
				}
				if (node == null)
				{
					node = SecureSelectSingleNode(
						doc,
						"/*/alternative[translate(text(),'abcdefghijklmnopqrstuvwxyz','ABCDEFGHIJKLMNOPQRSTUVWXYZ')=" + XPathLiteral(inField.Value.ToUpper()) + "]/@isocode",
						substring,
						ref orgValue);
				}
				// Any hit passes and returns the found attribute's value; no hit marks the value
				// Changed.
				if (node != null)
				{
					StateDS = DataState.Empty;
					sNormedString = node.Value;
				}
				else
				{
					StateDS = DataState.Changed;
				}
			}
		}

		/// <summary>
		/// Builds an XPath string literal: quotes the value with whichever quote it lacks, and when
		/// it has both it splits at single quotes with concat, e.g. a'b"c becomes
		/// concat('a',"'",'b"c').
		/// </summary>
		private static string XPathLiteral(string value)
		{
			if (!value.Contains("'")) return "'" + value + "'";
			if (!value.Contains("\"")) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
		/// <summary>
		/// Runs an XPath query and turns any exception into a logged warning and a null result, so
		/// a bad expression reads as no match.
		/// </summary>
		private static XmlNode SecureSelectSingleNode(XmlNode doc, string xPath, bool substring, ref string orgValue)
		{
			XmlNode node = null;
			try
			{
				node = doc.SelectSingleNode(xPath);
			}
			catch
			{
				trace.WriteWarning("SecureSelectSingleNode catched invalid xPath statement " + xPath);
			}
			return node;
		}
		/// <summary>
		/// Splits the equation at '=' and compares both sides within tolerance; any exception,
		/// including a missing '=', a bad term or division by zero, gives "&lt;ErrorsOnFields&gt;"
		/// and false.
		/// </summary>
		private bool CheckFunction(Document doc, string function, int rowindex, decimal tolerance, string formatCulture, out string errMsg)
		{
			bool status = true;
			errMsg = "";
			try
			{
				string[] mathstring = function.Split('=');
				decimal v;
				decimal w;
				v = calcfunction(doc, mathstring[0], rowindex, formatCulture);
				w = calcfunction(doc, mathstring[1], rowindex, formatCulture);

				if (Math.Abs(v - w) > tolerance)
				{
					// The message shows both computed values, e.g. "10≠12".
					errMsg = v.ToString() + "≠" + w.ToString();
					status = false;
				}
			}
			catch (Exception)
			{
				errMsg = "<ErrorsOnFields>";
				status = false;
			}
			return status;
		}
		/// <summary>
		/// Drops the angle brackets around field names, evaluates each bracketed group recursively
		/// and puts its result back as text, then applies the operators strictly left to right,
		/// e.g. "2+3*4" gives 20 and "(1+2)*2" gives 6.
		/// </summary>
		public decimal calcfunction(Document doc, string function, int rowindex, string formatCulture)
		{
			string operand = function.Replace("<", "");
			operand = operand.Replace(">", "");
			List<string> vals = new List<string>();

			char[] chars = operand.ToCharArray();
			int it = 0;
			for (int c = 0; c < chars.Length; c++)
			{
				if (operand[c] == '(')
				{
					if (c > it) vals.Add(operand.Substring(it, c - it));
					int co = 0;
					it = c + 1;
					for (; it < chars.Length; it++)
					{
						if (chars[it] == '(') co++;
						else if (chars[it] == ')')
						{
							if (co == 0)
							{
								// The group's result is formatted in formatCulture so that
								// GetValue can parse it again as a literal.
								vals.Add((calcfunction(doc, operand.Substring(c + 1, it - c - 1), rowindex, formatCulture)).ToString(new CultureInfo(formatCulture)));
								break;
							}
							else co--;
						}
					}
					// Nested parentheses still open when the text ends raise an exception.
					if (co > 0) throw new Exception("Missing closing parenthese");
					c = it = it + 1;
				}
			}
			if (chars.Length > it) vals.Add(operand.Substring(it, chars.Length - it));

			operand = string.Concat(vals);
			chars = operand.ToCharArray();
			// The running value starts at 0 with '+', so the first term is simply added.
			it = 0; decimal val1 = 0, val2 = 0; char oper = '+';
			for (int c = 0; c < chars.Length; c++)
			{
				if (operand[c] == '+' || operand[c] == '-' || operand[c] == '*' || operand[c] == '/')
				{
					// An operator directly after another, or at the start, has no operand and
					// raises an exception.
					if (c == it)
					{
						if (c == 0) throw new Exception("Operator at the beginning of a term is not allowed");
						else if (c == chars.Length - 1) throw new Exception("Operator at the end of a term is not allowed");
						else throw new Exception("Two operators in series is not allowed");
					}
					val2 = GetValue(operand.Substring(it, c - it), doc, rowindex, formatCulture);
					val1 = CalcValue(val1, val2, oper);
					oper = chars[c];
					it = c + 1;
				}
			}
			val2 = GetValue(operand.Substring(it), doc, rowindex, formatCulture);
			val1 = CalcValue(val1, val2, oper);
			return val1;
		}
		/// <summary>
		/// Resolves a term as a field value, a "Table!Column" sum or a literal number, all parsed
		/// in formatCulture (en-US when empty).
		/// </summary>
		private decimal GetValue(string val, Document doc, int rowindex, string formatCulture)
		{
			decimal result = 0;
			if (formatCulture == string.Empty) formatCulture = "en-US";
			CultureInfo culture = new CultureInfo(formatCulture);

			// A term that is not a field name is parsed as a number.
			string[] names = val.Split('!');
			IField f = doc.Fields[names[0]];
			bool condition = false;
			if (f == null)
			{
				condition = decimal.TryParse(val, NumberStyles.Any, culture, out result);
			}
			else
			{
				switch (names.Length)
				{
					case 1:
						condition = decimal.TryParse(f.Value, NumberStyles.Any, culture, out result);
						break;
					// "Table!Column" adds the column over all rows, or over the given row only
					// when rowindex is 0 or more; a non-numeric cell throws.
					case 2:
						DrabeTix.Data.Xml.Table table = (DrabeTix.Data.Xml.Table)f;
						int it = 0;
						if (rowindex >= 0) it = rowindex;
						for (int i = it; i < table.Rows.Count; i++)
						{
							IField cell = table.Rows[i].Fields[names[1]];
							if (cell != null)
							{
								decimal celldeciamlvalue;
								condition = decimal.TryParse(cell.Value, NumberStyles.Any, culture, out celldeciamlvalue);
								if (condition) result += celldeciamlvalue;
								else throw new Exception(String.Format("Table value of row {0} and column {1} is not a decimal", i, names[1]));
							}
							if (rowindex >= 0) break;
						}
						break;
				}
			}
			// Anything not parsed as a number, including names with more than one '!', throws with
			// the term in the message.
			if (!condition)
			{
				string val2 = val == string.Empty ? "empty" : val;
				throw new Exception("Function term <" + val2 + "> of rule is neither a number nor a field name");
			}
			return result;
		}
		/// <summary>
		/// Applies a single operator; dividing by zero throws DivideByZeroException, which
		/// CheckFunction turns into a failed check.
		/// </summary>
		private decimal CalcValue(decimal d1, decimal d2, char op)
		{
			decimal result = 0;
			switch (op)
			{
				case '+':
					result = d1 + d2;
					break;
				case '-':
					result = d1 - d2;
					break;
				case '*':
					result = d1 * d2;
					break;
				case '/':
					result = d1 / d2;
					break;
				default:
					throw new Exception("Rule \"Function\" has an unexpected operator:" + op);
			}
			return result;
		}
	}
}
