/*
 * Base for list fields whose values come from a DSE operator named by the subclass. The
 * parameterised constructors and InitApplication pass the parameters through FillParamsForDSEField
 * with learning off. InitDocument then registers each additional DSE field as an operator for the
 * same used pages. WorkDocument applies Distinct to the base result.
 */
using System;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
	/// <summary>
	/// Base for list fields fed by a named DSE operator, with ZENRATOR and learned list lookups always
	/// switched off.
	/// </summary>
	[Serializable]
	public abstract class DSEListFunction : UserPlainListFunction
	{
	    public DSEListFunction()
	    {
	    }

	    public DSEListFunction(string name, UserPlainListParams parameters) : base(name, parameters)
		{
			BobFunctionParams = FillParamsForDSEField((UserPlainListParams)this.BobFunctionParams, MainDseOperatorName, false);
		}

		public DSEListFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
			: base(nfm, dataSourceField, ap, cp, pp)
		{
			BobFunctionParams = FillParamsForDSEField((UserPlainListParams)this.BobFunctionParams, MainDseOperatorName, false);
		}

		protected abstract string MainDseOperatorName { get; }

		/// <summary>
		/// Changes the given object and returns it. Id becomes the full name of the concrete
		/// subclass, so a PoNumberRangeFunction reports its own type rather than this base.
		/// </summary>
		private UserPlainListParams FillParamsForDSEField(UserPlainListParams parameters, string fieldName, bool learn)
		{
			parameters.Id = GetType().FullName;
			parameters.UseDSE = true;
		    parameters.UseScenarioDSE = true;
			parameters.UserFieldName = fieldName;

			if (learn)
			{
				parameters.UseZENRATOR = true;
				parameters.UseLUPL = true;
				parameters.UseLSPL = true;
			}
			else
			{
				parameters.UseZENRATOR = false;
				parameters.UseLUPL = false;
				parameters.UseLSPL = false;
			}

			return parameters;
		}

		protected override void DefineTypes()
		{
			Parameters = typeof(UserPlainListParams);
			ResultType = typeof(BobStringsResult);
		}

		protected override void DefineUI()
		{
			PresentationProperties.ControlType = ControlType.ListView;
			DisplayName = "DSEListFunction";
		}

		public override void InitApplication(string engineBaseDir)
		{
			base.InitApplication(engineBaseDir);
			// Applied again after the base call, so the DSE flags and operator name end up on
			// whatever parameters the base leaves in place.
			BobFunctionParams = FillParamsForDSEField((UserPlainListParams)this.BobFunctionParams, MainDseOperatorName, false);
		}

		public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, System.Xml.XmlNode xmlParameters)
		{
			base.InitDocument(applicationData, doc, xmlParameters);

		    UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;

		    // Each name from AdditionalDseFields is registered with the used pages of the current
		    // parameters, after base.InitDocument has run.
		    foreach (var fieldName in AdditionalDseFields)
			  BobApplication.AddDSEOperator(fieldName, parameters.UsedPages);
		}

	    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
	    {
	        // The cast requires the base to return a BobStringsResult; Distinct is applied to it
	        // before it is returned.
	        var res = (BobStringsResult) base.WorkDocument(applicationData, usedPages, cultures, parentname);
	        res.Distinct();
	        return res;
	    }
    }
}
