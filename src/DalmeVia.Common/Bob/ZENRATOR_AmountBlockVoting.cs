/*
 * Keeps, per layout and globally, a short voting history of how often each extraction engine got a
 * document's amount block right, and uses that history to pick among the engines' results. Learn
 * compares the validated result with the DSE, ZENRATOR and table results and appends one character
 * per vote to a pipe-separated model string stored through GetCharModel/SetCharModel. Usage reads
 * the same model for the document's layout and, field by field, chooses currency, total and net.
 * It then repairs inconsistent total/net pairs and ranks the tax-block candidates by category
 * votes, plausibility checks and history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
	/// <summary>
	/// Model format is "version|total|net|tax|currency"; each segment is a character history where
	/// an upper-case engine letter is a correct vote and lower-case a wrong one, capped at the
	/// newest 100 characters.
	/// </summary>
	public class ZENRATOR_AmountBlockVoting: ZENRATOR_Instance
	{
		private const string modelVersion = "1";
		/// <summary>
		/// Yields five empty-segment parts after Split('|'), so a layout that has never been
		/// learned still indexes parts[1..4].
		/// </summary>
		private const string initialModel = modelVersion+"||||";

		private readonly ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly string namePrefix = "amountblockvoting_";

		public ZENRATOR_AmountBlockVoting(string name):base(name)
		{
		}

		/// <summary>
		/// The result joins the prefix, the instance name twice and the table name with dots;
		/// ColIndex does not enter it.
		/// </summary>
		public override string GetInstRef(int ColIndex = -1)
		{
			return namePrefix+InstanceName+"."+InstanceName+"."+TableName;
		}

		/// <summary>
		/// The global model is always updated, and the layout model is updated as well when a
		/// layout is given, so Usage can fall back to "global" for documents without a template.
		/// </summary>
		public void Learn(BobAmountBlockResult valResult, BobAmountBlockResult resDSE, BobAmountBlockResult resZENRATOR, BobAmountBlockResult resTable, string layout)
		{
			string model = GetCharModel("global", null);
			model = UpdateModel(valResult, resDSE, resZENRATOR, resTable, model);
			SetCharModel(model, "global");

			if (!string.IsNullOrEmpty(layout))
			{
				model = GetCharModel(layout, null);
				model = UpdateModel(valResult, resDSE, resZENRATOR, resTable, model);
				SetCharModel(model, layout);
			}
		}

		/// <summary>
		/// Adds one round of votes to a model string: D/d and C/c for total, net and currency, then
		/// the tax-block winners and the category votes.
		/// </summary>
		private string UpdateModel(BobAmountBlockResult valResult, BobAmountBlockResult resDSE, BobAmountBlockResult resZENRATOR, BobAmountBlockResult resTable, string model)
		{
			if (string.IsNullOrEmpty(model))
			{
				model = initialModel;
			}
			string[] parts = model.Split('|');
			string totalModel = parts[1];
			string netModel = parts[2];
			string taxModel = parts[3];
			string currencyModel = parts[4];

			// A null verdict from AmountIsCorrect appends nothing, so an engine that found no
			// value is neither rewarded nor punished.
			totalModel = AddToModelSegment(totalModel, AmountIsCorrect(valResult.TotalAmount, resDSE.TotalAmount), 'D', 'd');
			netModel = AddToModelSegment(netModel, AmountIsCorrect(valResult.NetAmount, resDSE.NetAmount), 'D', 'd');
			currencyModel = AddToModelSegment(currencyModel, CurrencyIsCorrect(valResult.DocumentCurrency, resDSE.DocumentCurrency), 'D', 'd');

			totalModel = AddToModelSegment(totalModel, AmountIsCorrect(valResult.TotalAmount, resZENRATOR.TotalAmount), 'C', 'c');
			netModel = AddToModelSegment(netModel, AmountIsCorrect(valResult.NetAmount, resZENRATOR.NetAmount), 'C', 'c');
			currencyModel = AddToModelSegment(currencyModel, CurrencyIsCorrect(valResult.DocumentCurrency, resZENRATOR.DocumentCurrency), 'C', 'c');

			char[] categories;
			// Only valid reference tax blocks take part; the returned characters are the engines
			// tied for the best match score and are appended as good votes only, with no
			// lower-case vote for the losers.
			foreach (char good in EvaluateTaxBlocks(valResult.TaxBlocks.Where(x => x.IsValid).ToArray(), resDSE.TaxBlocks, resZENRATOR.TaxBlocks, resTable.TaxBlocks, out categories))
			{
				taxModel = AddToModelSegment(taxModel, good);
			}
			// Category votes go into the same tax segment but as accented letters, so
			// GetBestEngines(string) does not count them and CountSuccessCategory counts only
			// them.
			foreach (char category in categories)
			{
				taxModel = AddToModelSegment(taxModel, ConvertEngineToCategory(category));
			}

			return modelVersion+"|"+totalModel+"|"+netModel+"|"+taxModel+"|"+currencyModel;
		}

		/// <summary>
		/// Maps a tri-state verdict to the good or bad letter; null becomes '\0', which the
		/// overload below treats as "no vote".
		/// </summary>
		private string AddToModelSegment(string model, bool? isGood, char good, char bad)
		{
			char c = '\0';
			if (isGood != null)
			{
				c = isGood.Value ? good : bad;
			}
			return AddToModelSegment(model, c);
		}

		private string AddToModelSegment(string model, char c)
		{
			if (c != '\0')
			{
				model += c;
				// Keeps only the most recent 100 votes, e.g. a 100-character segment plus one vote
				// becomes 101 and Substring(1) drops the oldest.
				if (model.Length > 100)
				{
					model = model.Substring(model.Length - 100);
				}
			}
			return model;
		}

		/// <summary>
		/// Returns null when the reference has a value but the engine result is invalid, so a
		/// missing value is not scored. Otherwise the decimal values are compared.
		/// </summary>
		private bool? AmountIsCorrect(BobDecimalResult rеf, BobDecimalResult res)
		{
			if (rеf.IsValid && !res.IsValid)
			{
				return null;
			}
			return rеf.DecimalValue == res.DecimalValue;
		}

		/// <summary>
		/// Used for tax-block fields: unlike AmountIsCorrect it abstains only when both sides are
		/// invalid, so a value present on just one side counts as a mismatch unless the decimals
		/// happen to match.
		/// </summary>
		private bool? AmountIsCorrect2(BobDecimalResult rеf, BobDecimalResult res)
		{
			if (!rеf.IsValid && !res.IsValid)
			{
				return null;
			}
			return rеf.DecimalValue == res.DecimalValue;
		}

		/// <summary>
		/// Case-insensitive comparison of the string forms of the two VAT categories.
		/// </summary>
		private bool CategoryIsCorrect(BobStringResult rеf, BobStringResult res)
		{
			return (rеf.ToString().ToLower() == res.ToString().ToLower());
		}

		/// <summary>
		/// Same abstain rule as AmountIsCorrect: a non-empty reference currency against an empty
		/// engine currency gives no vote.
		/// </summary>
		private bool? CurrencyIsCorrect(BobStringResult rеf, BobStringResult res)
		{
			if (rеf.Value.Length > 0 && res.Value.Length == 0)
			{
				return null;
			}
			return rеf.Value == res.Value;
		}

		/// <summary>
		/// Scores each engine's tax blocks against the reference. The out categories holds one
		/// upper- or lower-case engine letter per engine whose category matches were net positive
		/// or negative, and none when they were zero.
		/// </summary>
		private char[] EvaluateTaxBlocks(BobTaxBlock[] rеf, BobTaxBlock[] resDSE, BobTaxBlock[] resZENRATOR, BobTaxBlock[] resTable, out char[] categories)
		{
			string catmodel = "";
			int catDSE;
			int scoreDSE = CountTaxblocksMatchQuality(rеf.ToList(), resDSE.ToList(), out catDSE);
			int catZENRATOR, scoreZENRATOR = CountTaxblocksMatchQuality(rеf.ToList(), resZENRATOR.ToList(), out catZENRATOR);
			int catTable, scoreTable = CountTaxblocksMatchQuality(rеf.ToList(), resTable.ToList(), out catTable);
			if (catDSE > 0)
			{
				catmodel += 'D';
			}
			else if (catDSE < 0)
			{
				catmodel += 'd';
			}
			if (catZENRATOR > 0)
			{
				catmodel += 'C';
			}
			else if (catZENRATOR < 0)
			{
				catmodel += 'c';
			}
			if (catTable > 0)
			{
				catmodel += 'T';
			}
			else if (catTable < 0)
			{
				catmodel += 't';
			}
			categories = catmodel.ToArray();

			return GetBestEngines(scoreDSE, scoreZENRATOR, scoreTable);
		}

		/// <summary>
		/// Greedy pairing: each round takes the highest-scoring remaining (reference, result) pair,
		/// adds its score, votes on its category and removes both, until one list is empty. Only
		/// valid reference blocks and valid, plausible result blocks are paired.
		/// </summary>
		private int CountTaxblocksMatchQuality(List<BobTaxBlock> rеf, List<BobTaxBlock> res, out int categoryMatches)
		{
			rеf = rеf.Where(x => x.IsValid).ToList();
			res = res.Where(x => x.IsValid && x.IsPlausible).ToList();
			int succsess = 0;
			categoryMatches = 0;
			while (rеf.Any() && res.Any())
			{
				int max = Int32.MinValue;
				int iMax = -1, jMax = -1;
				for (int i=0; i<rеf.Count; i++)
				{
					for (int j=0; j<res.Count; j++)
					{
						int eval = TaxBlockMatchQuality(rеf[i], res[j]);
						// Strict greater-than means ties keep the first pair in i-then-j order.
						if (eval > max)
						{
							max = eval;
							iMax = i;
							jMax = j;
						}
					}
				}
				succsess += max;
				// Each matched pair moves categoryMatches by +1 or -1, e.g. two pairs with one
				// category match give 0, which EvaluateTaxBlocks records as no category vote.
				if (CategoryIsCorrect(rеf[iMax].VatCategory, res[jMax].VatCategory))
				{
					categoryMatches++;
				}
				else
				{
					categoryMatches--;
				}
				rеf.RemoveAt(iMax);
				res.RemoveAt(jMax);
			}
			// Unmatched blocks on either side are scored against a newly constructed block, so
			// extra or missing blocks still affect the total.
			foreach (BobTaxBlock test in rеf)
			{
				succsess += TaxBlockMatchQuality(test, new BobTaxBlock());
			}
			foreach (BobTaxBlock test in res)
			{
				succsess += TaxBlockMatchQuality(new BobTaxBlock(), test);
			}
			return succsess;
		}

		/// <summary>
		/// Scores a pair from -4 to +4: each of rate, net, total and VAT amount gives +1 on a
		/// match, -1 on a mismatch and 0 when both are invalid.
		/// </summary>
		private int TaxBlockMatchQuality(BobTaxBlock rеf, BobTaxBlock res)
		{
			bool?[] results = {
				AmountIsCorrect2(rеf.VatRate, res.VatRate),
				AmountIsCorrect2(rеf.NetAmount, res.NetAmount),
				AmountIsCorrect2(rеf.TotalAmount, res.TotalAmount),
				AmountIsCorrect2(rеf.VatAmount, res.VatAmount),
			};
			return results.Count(x => x == true) - results.Count(x => x == false);
		}

		/// <summary>
		/// Builds the combined result from the three engine results, using the layout's model (or
		/// "global" for an empty template). With the global relation every SelectBest overload
		/// returns the DSE value.
		/// </summary>
		public BobAmountBlockResult Usage(BobRuntimeDocument bobRuntimeDocument, BobAmountBlockResult resultDSE, BobAmountBlockResult resultZENRATOR, BobAmountBlockResult resultTable)
		{
			string layout = bobRuntimeDocument.Template;
			if (layout == "")
			{
				layout = "global";
			}
			string model = GetCharModel(layout, null);
			if (string.IsNullOrEmpty(model))
			{
				model = initialModel;
			}
			string[] parts = model.Split('|');
			string totalModel = parts[1];
			string netModel = parts[2];
			string taxModel = parts[3];
			string currencyModel = parts[4];

			BobAmountBlockResult result = new BobAmountBlockResult(resultZENRATOR.Name);
			BobStringResult currency = SelectBest(resultDSE.DocumentCurrency, resultZENRATOR.DocumentCurrency, currencyModel, layout);
			result.DocumentCurrency = currency;
			result.TotalAmount = SelectBest(resultDSE.TotalAmount, resultZENRATOR.TotalAmount, totalModel, layout);
			result.NetAmount = SelectBest(resultDSE.NetAmount, resultZENRATOR.NetAmount, netModel, layout);
			// Runs when, for example, total 250 and net 100 violate net ≤ total ≤ 2·net. Net
			// replacements are tried first from engines with the best net history in the order
			// ZENRATOR, DSE, table, then total replacements in the same order. The && chain stops
			// at the first replacement that succeeds.
			if (!AmountsConsistent(result.TotalAmount, result.NetAmount))
			{
				char[] bestNreliability = GetBestEngines(netModel);
				char[] bestTreliability = GetBestEngines(totalModel);
				if (!TryToReplaceNet(result, resultZENRATOR.NetAmount, bestNreliability.Contains('C')) &&
					!TryToReplaceNet(result, resultDSE.NetAmount, bestNreliability.Contains('D')) &&
					!TryToReplaceNet(result, resultTable.NetAmount, bestNreliability.Contains('T')) &&
					!TryToReplaceTotal(result, resultZENRATOR.TotalAmount, bestTreliability.Contains('C')) &&
					!TryToReplaceTotal(result, resultDSE.TotalAmount, bestTreliability.Contains('D')))
				{
					TryToReplaceTotal(result, resultTable.TotalAmount, bestTreliability.Contains('T'));
				}
			}
			result.TaxBlocks = SelectBest(resultDSE.TaxBlocks, resultZENRATOR.TaxBlocks, resultTable.TaxBlocks, result.TotalAmount, result.NetAmount, taxModel, layout);

			return result;
		}

		/// <summary>
		/// Replaces the net only if the engine is among the best for net, its value is valid and it
		/// is consistent with the current total; returns whether it did.
		/// </summary>
		private bool TryToReplaceNet(BobAmountBlockResult res, BobAmountResult net, bool engineHasGoodHistory)
		{
			bool success = false;
			if (engineHasGoodHistory)
			{
				if (net.IsValid && AmountsConsistent(res.TotalAmount, net))
				{
					res.NetAmount = net;
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Counterpart for the total, checked against the current net.
		/// </summary>
		private bool TryToReplaceTotal(BobAmountBlockResult res, BobAmountResult total, bool engineHasGoodHistory)
		{
			bool success = false;
			if (engineHasGoodHistory)
			{
				if (total.IsValid && AmountsConsistent(total, res.NetAmount))
				{
					res.TotalAmount = total;
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Treats invalid values as consistent; otherwise requires |net| ≤ |total| ≤ 2·|net|. For
		/// example total 119 and net 100 pass, and total 5 with net 0 fails because 5 &gt; 0.
		/// </summary>
		private bool AmountsConsistent(BobAmountResult total, BobAmountResult net)
		{
			if (total.IsValid && net.IsValid)
			{
				decimal t = Math.Abs(total.DecimalValue);
				decimal d = Math.Abs(net.DecimalValue);
				if (t < d)
				{
					return false;
				}
				if (t > 2.0m * d)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// If exactly one engine is best and it is C or D, that engine wins. Ties, no positive
		/// history or table alone as best fall back to ZENRATOR, or to DSE if ZENRATOR is invalid.
		/// </summary>
		private BobAmountResult SelectBest(BobAmountResult resultDSE, BobAmountResult resultZENRATOR, string model, string relation)
		{
			if (relation == "global")
			{
				return resultDSE;
			}
			char[] engines = GetBestEngines(model);
			if (engines.Length == 1 && engines[0] == 'C')
			{
				return resultZENRATOR;
			}
			else if (engines.Length == 1 && engines[0] == 'D')
			{
				return resultDSE;
			}
			if (!resultZENRATOR.IsValid)
			{
				return resultDSE;
			}
			return resultZENRATOR;
		}

		private BobStringResult SelectBest(BobStringResult resultDSE, BobStringResult resultZENRATOR, string model, string relation)
		{
			if (relation == "global")
			{
				return resultDSE;
			}
			// When both engines read the same value, the one that carries a location zone is
			// preferred before history is consulted.
			if (resultZENRATOR.Value == resultDSE.Value)
			{
				if (resultZENRATOR.Zone.IsEmpty && !resultDSE.Zone.IsEmpty)
				{
					return resultDSE;
				}
				if (!resultZENRATOR.Zone.IsEmpty && resultDSE.Zone.IsEmpty)
				{
					return resultZENRATOR;
				}
			}
			char[] engines = GetBestEngines(model);
			if (engines.Length == 1 && engines[0] == 'C')
			{
				return resultZENRATOR;
			}
			else if (engines.Length == 1 && engines[0] == 'D')
			{
				return resultDSE;
			}
			// Same fallback as the amount overload, with an empty string standing for "no value".
			if (resultZENRATOR.Value.Length <= 0)
			{
				return resultDSE;
			}
			return resultZENRATOR;
		}

		/// <summary>
		/// Ranks the DSE, ZENRATOR and table tax-block lists, plus a merged candidate 'X', and
		/// returns the blocks of the top-ranked one.
		/// </summary>
		private BobTaxBlock[] SelectBest(BobTaxBlock[] resultDSE, BobTaxBlock[] resultZENRATOR, BobTaxBlock[] resultTable
			, BobAmountResult total, BobAmountResult net, string model, string relation)
		{
			if (relation == "global")
			{
				return resultDSE;
			}

			int successDSE, successZENRATOR, successTable;
			// Category history comes from the accented letters of the tax segment and becomes each
			// candidate's primary sort key.
			CountSuccessCategory(model, out successDSE, out successZENRATOR, out successTable);
			Algorithm engineD = new Algorithm('D', resultDSE, successDSE);
			Algorithm engineC = new Algorithm('C', resultZENRATOR, successZENRATOR);
			Algorithm engineT = new Algorithm('T', resultTable, successTable);
			// Each candidate starts with Success equal to its block count and gains 100 per passed
			// plausibility check against the chosen total and net.
			engineD.PlausiChecks(total, net);
			engineC.PlausiChecks(total, net);
			engineT.PlausiChecks(total, net);
			List<Algorithm> algorithms = new List<Algorithm> { engineD, engineC, engineT };

			algorithms.Sort(new AlgorithmComparer());
			// Candidates with positive Success are merged in ranking order, so the current
			// leader's blocks form the base of the merge.
			BobTaxBlock[] combined = CreateCombinedResult(algorithms.Where(x => x.Success > 0).Select(x => x.Result).ToArray());
			if (combined.Any())
			{
				// The merged candidate copies the leader's category score, so it competes with the
				// leader on Success alone.
				Algorithm combinedAlgo = new Algorithm('X', combined, algorithms[0].SuccessCategory);
				combinedAlgo.PlausiChecks(total, net);
				algorithms.Add(combinedAlgo);
			}

			// Engines with the best tax-block history get a +10 bonus. This is applied after the
			// merge and is not given to 'X', so history only breaks near-ties in plausibility.
			foreach (char engine in GetBestEngines(model))
			{
				if (engine == 'D')
				{
					engineD.Add(10);
				}
				else if (engine == 'C')
				{
					engineC.Add(10);
				}
				else if (engine == 'T')
				{
					engineT.Add(10);
				}
			}

			algorithms.Sort(new AlgorithmComparer());
			return algorithms[0].Result;
		}

		/// <summary>
		/// Needs at least two sources and starts from Clone() of each block of the first. Other
		/// sources of the same length fill fields that are invalid in the base, position by
		/// position, where the VAT categories are equal.
		/// </summary>
		private BobTaxBlock[] CreateCombinedResult(BobTaxBlock[][] results)
		{
			if (results.Length < 2)
			{
				return new BobTaxBlock[0];
			}
			BobTaxBlock[] combinedResult = new BobTaxBlock[results[0].Length];
			for (int i = 0; i < combinedResult.Length; i++)
			{
				combinedResult[i] = results[0][i].Clone();
			}

			bool success = false;
			for (int iSource = 1; iSource < results.Length; iSource++)
			{
				if (combinedResult.Length == results[iSource].Length)
				{
					for (int ieCategory = 0; ieCategory < combinedResult.Length; ieCategory++)
					{
						if (combinedResult[ieCategory].VatCategory.Value == results[iSource][ieCategory].VatCategory.Value)
						{
							if (!combinedResult[ieCategory].TotalAmount.IsValid && results[iSource][ieCategory].TotalAmount.IsValid)
							{
								combinedResult[ieCategory].TotalAmount = results[iSource][ieCategory].TotalAmount;
								success = true;
							}
							if (!combinedResult[ieCategory].NetAmount.IsValid && results[iSource][ieCategory].NetAmount.IsValid)
							{
								combinedResult[ieCategory].NetAmount = results[iSource][ieCategory].NetAmount;
								success = true;
							}
							if (!combinedResult[ieCategory].VatAmount.IsValid && results[iSource][ieCategory].VatAmount.IsValid)
							{
								combinedResult[ieCategory].VatAmount = results[iSource][ieCategory].VatAmount;
								success = true;
							}
							if (!combinedResult[ieCategory].VatRate.IsValid && results[iSource][ieCategory].VatRate.IsValid)
							{
								combinedResult[ieCategory].VatRate = results[iSource][ieCategory].VatRate;
								success = true;
							}
						}
					}
				}
			}

			// An empty array means no field was filled, and SelectBest then adds no merged
			// candidate.
			if (success)
			{
				return combinedResult;
			}
			return new BobTaxBlock[0];
		}

		/// <summary>
		/// Net score per engine is upper-case count minus lower-case count, e.g. "DDdC" gives D=1,
		/// C=1, T=0, so the result is both 'C' and 'D'.
		/// </summary>
		private char[] GetBestEngines(string model)
		{
			int successDSE = model.Where(x => x == 'D').Count() - model.Where(x => x == 'd').Count();
			int successZENRATOR = model.Where(x => x == 'C').Count() - model.Where(x => x == 'c').Count();
			int successTable = model.Where(x => x == 'T').Count() - model.Where(x => x == 't').Count();
			return GetBestEngines(successDSE, successZENRATOR, successTable);
		}

		/// <summary>
		/// Holds a candidate's letter, tax blocks and two scores: SuccessCategory (category votes)
		/// and Success (block count, plausibility and history bonus). With the two-argument
		/// constructor, Success is just the supplied vote count.
		/// </summary>
		private class Algorithm
		{
			public char Name { get; private set; }
			public BobTaxBlock[] Result { get; private set; }
			public int Success { get; private set; }
			public int SuccessCategory { get; private set; }
			public Algorithm(char name, int success)
			{
				Name = name;
				Success = success;
			}

			public Algorithm(char name, BobTaxBlock[] result, int successCategory): this(name, 0)
			{
				Result = result;
				SuccessCategory = successCategory;
				Add(Result.Length);
			}

			public void Add(int add)
			{
				Success += add;
			}

			public void PlausiChecks(BobAmountResult total, BobAmountResult net)
			{
				int plausiChecks = PlausiChecks(Result, total, net);
				Add(100 * plausiChecks);
			}

			/// <summary>
			/// Counts up to six checks. For one block with net 100, rate 19, VAT 19, total 119 and
			/// a valid total, every check passes (100·0.19 = 19 and 119·0.19/1.19 = 19), giving 6.
			/// </summary>
			private static int PlausiChecks(BobTaxBlock[] taxBlocks, BobAmountResult total, BobAmountResult net)
			{
				decimal sumNet, sumTotal, sumVat;
				SummarizeTaxBlocks(taxBlocks, out sumNet, out sumTotal, out sumVat);
				int c = 0;
				if (net.IsValid && net.DecimalValue == sumNet)
					c++;
				if (total.IsValid && total.DecimalValue == sumTotal)
					c++;
				if (total.IsValid && total.DecimalValue == sumNet + sumVat)
					c++;
				if (net.IsValid && total.IsValid && total.DecimalValue == net.DecimalValue + sumVat)
					c++;
				// The two rate checks only apply to a single block and compare values rounded to
				// two decimals.
				if (net.IsValid && taxBlocks.Length == 1 && taxBlocks[0].VatAmount.IsValid && taxBlocks[0].VatRate.IsValid && Math.Round(net.DecimalValue * taxBlocks[0].VatRate.DecimalValue * 0.01m, 2) == Math.Round(taxBlocks[0].VatAmount.DecimalValue, 2))
					c++;
				if (total.IsValid && taxBlocks.Length == 1 && taxBlocks[0].VatAmount.IsValid && taxBlocks[0].VatRate.IsValid && Math.Round(total.DecimalValue * taxBlocks[0].VatRate.DecimalValue * 0.01m / (1 + taxBlocks[0].VatRate.DecimalValue * 0.01m), 2) == Math.Round(taxBlocks[0].VatAmount.DecimalValue, 2))
					c++;
				return c;
			}

			/// <summary>
			/// Sums the blocks' fields that are valid. A missing total falls back to
			/// CalculatedTotalAmount when it is positive.
			/// </summary>
			private static void SummarizeTaxBlocks(BobTaxBlock[] taxBlocks, out decimal sumNet, out decimal sumTotal, out decimal sumVat)
			{
				sumNet = 0.0m;
				sumTotal = 0.0m;
				sumVat = 0.0m;
				foreach (BobTaxBlock taxBlock in taxBlocks)
				{
					if (taxBlock.TotalAmount.IsValid)
						sumTotal += taxBlock.TotalAmount.DecimalValue;
					else if (taxBlock.CalculatedTotalAmount > 0.0m)
						sumTotal += taxBlock.CalculatedTotalAmount;
					if (taxBlock.NetAmount.IsValid)
						sumNet += taxBlock.NetAmount.DecimalValue;
					if (taxBlock.VatAmount.IsValid)
						sumVat += taxBlock.VatAmount.DecimalValue;
				}
			}

			public override string ToString()
			{
				return Name.ToString();
			}
		}

		private class AlgorithmComparer: IComparer<Algorithm>
		{
			/// <summary>
			/// Sorts by SuccessCategory descending, then Success descending, then letter ascending,
			/// so the best candidate is at index 0 and ties resolve alphabetically.
			/// </summary>
			public int Compare(Algorithm a, Algorithm b)
			{
				int equa = b.SuccessCategory.CompareTo(a.SuccessCategory);
				if (equa == 0)
				{
					equa = b.Success.CompareTo(a.Success);
					if (equa == 0)
					{
						equa = a.Name.CompareTo(b.Name);
					}
				}
				return equa;
			}
		}

		private void CountSuccessCategory(string model, out int successDSE, out int successZENRATOR, out int successTable)
		{
			successDSE = model.Where(x => x == ConvertEngineToCategory('D')).Count() - model.Where(x => x == ConvertEngineToCategory('d')).Count();
			successZENRATOR = model.Where(x => x == ConvertEngineToCategory('C')).Count() - model.Where(x => x == ConvertEngineToCategory('c')).Count();
			successTable = model.Where(x => x == ConvertEngineToCategory('T')).Count() - model.Where(x => x == ConvertEngineToCategory('t')).Count();
		}

		/// <summary>
		/// All SuccessCategory values are zero here, so the order depends on the vote counts and
		/// then the letter. It returns every engine tied with the top score, or nothing when the
		/// top is not positive.
		/// </summary>
		private static char[] GetBestEngines(int successDSE, int successZENRATOR, int successTable)
		{
			List<Algorithm> algorithms = new List<Algorithm>
			{
				new Algorithm('D', successDSE),
				new Algorithm('C', successZENRATOR),
				new Algorithm('T', successTable),
			};

			algorithms.Sort(new AlgorithmComparer());
			if (algorithms[0].Success <= 0)
			{
				return new char[0];
			}
			return algorithms.Where(x => x.Success == algorithms[0].Success).Select(x => x.Name).ToArray();
		}

		/// <summary>
		/// Maps engine vote letters to distinct accented letters for category votes; any other
		/// character gives '\0', which AddToModelSegment ignores.
		/// </summary>
		private char ConvertEngineToCategory(char c)
		{
			switch (c)
			{
				case 'C': return 'Ċ';
				case 'c': return 'ċ';
				case 'D': return 'Ḍ';
				case 'd': return 'ḍ';
				case 'T': return 'Ṭ';
				case 't': return 'ṭ';
				default: return '\0';
			}
		}
	}
}
