/*
 * Extracts a document currency as a string result and falls back to a partner operator when the
 * normal extraction finds nothing. Both data-driven constructors run Init, which forces
 * CurrencyParams, installs one validation norm field loaded from configuration, and creates and
 * registers the partner operator. Learn trains the partner operator with the string forms of the
 * recognized and validated values before base learning runs. WorkDocument keeps the base result
 * unless its value is empty, in which case it takes the partner operator's first element and
 * renames it to this function.
 */
using System;
using System.Linq;
using ContSelfAdapt;
using DalmeVia.Common;
using ProjectBaseIEE;

namespace Bob
{
	[Serializable]
	public class CurrencyFunction : UserPlainFieldFunction
	{
		/// <summary>
		/// Created in Init and shared by Learn and WorkDocument; the parameterless constructor does
		/// not run Init, so it stays null there.
		/// </summary>
		private ZENRATOR_Partner_Op partnerHandle;

		#region Constructors

		/// <summary>
		/// default constructor for deserialization
		/// </summary>
		public CurrencyFunction()
		{
		}

		/// <summary>
		/// Constructor for a new currency function, based on raw data 
		/// </summary>
		public CurrencyFunction(NormFieldManager nfm, String name, bool invoiceSubFunction = false)
			: this(nfm, name, new CurrencyParams(), invoiceSubFunction)
		{
		}

		/// <summary>
		/// Constructor for a new currency function, based on raw data
		/// </summary>
		public CurrencyFunction(NormFieldManager nfm, String name, CurrencyParams parameters, bool invoiceSubFunction)
			: base(name, parameters)
		{
			// Runs after the base constructor so that Name and BobFunctionParams set by the base
			// are already available.
			Init(nfm, invoiceSubFunction);
		}


		/// <summary>
		/// Constructor for generating a currency function from its configuration based in the data source world.
		/// </summary>
		public CurrencyFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp) {
			Init(nfm, false);
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Define the known types for this function.
		/// </summary>
		protected override void DefineTypes()
		{
			Parameters = typeof(CurrencyParams);
			ResultType = typeof(BobStringResult);
		}

		/// <summary>
		/// Define the function's display name.
		/// </summary>
		protected override void DefineUI()
		{
			this.DisplayName = @"Currency";
		}

		private void Init(NormFieldManager nfm, bool invoiceSubFunction)
		{
			// A null or differently typed parameter object fails the is-check and is replaced by
			// defaults.
			if (!(BobFunctionParams is CurrencyParams))
			{
				BobFunctionParams = new CurrencyParams();
			}

			CreateNormRules(nfm);

			// For a function named "Total", the operator is named "__partner_Total", or just
			// "Total" when it is an invoice sub-function.
			string prefix = invoiceSubFunction ? "" : "__partner_";
			partnerHandle = new ZENRATOR_Partner_Op(prefix + Name);
			RegisterZENRATORInstance(partnerHandle);
		}

		private void CreateNormRules(NormFieldManager nfm)
		{
			NormField[] components = CreateCurrencyNormfields();
			InstallRuleComponents(nfm, components, Name);
		}

		public static NormField[] CreateCurrencyNormfields()
		{
			NormField normMasterField = CreateNormfield_MI_Currency();
			return new NormField[] { normMasterField };
		}

		private static NormField CreateNormfield_MI_Currency()
		{
			// Single() throws unless the configuration yields exactly one field for this key.
			NormField outField = OutputField.GetNormfieldsFromConfigurationXml(new string[] { "EXP_Currency" }).Single();
			outField.StepName = "Validation";
			outField.Description = "MI_Currency_Bob";

			return outField;
		}

		public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
		{
			partnerHandle.Learn(recResult.ToString(), valResult.ToString(), tempReader, layout);
			base.Learn(recResult, tempReader, valResult, layout, fieldNormalizer);
		}

		public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
		{
			BobStringResult result = (BobStringResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
			// Only an exactly empty string triggers the fallback; a whitespace value is returned
			// as it is.
			if (result.Value == "")
			{
				BobListResult partnerResult = (BobListResult)partnerHandle.Usage(applicationData, runtimeDocument, usedPages, this.Name);
				BobStringResult partnerStringResult = (BobStringResult)partnerResult.Elements[0];
				if (partnerStringResult.Value != "")
				{
					result = partnerStringResult;
					// The partner's result is renamed so callers see it under this function's
					// name.
					result.Name = this.Name;
				}
			}
			return result;
		}

		#endregion
	}
}
