/*
 * Reads barcodes from a document field and learns which barcode type the field should hold. Init,
 * called from the parameterised constructors, creates and registers a ZENRATOR operator named
 * after the field. Learn feeds that operator barcode types taken from validated results, but only
 * while no type is configured. Configure sets the configured type from XML. On each WorkDocument
 * call, TranslateToMode turns the configured type into an engine mode; when no type is set, it
 * asks the operator for the learned type and uses the forced-prediction mode.
 */
using System;
using System.Linq;
using System.Xml;
using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
	[Serializable]
	public class BarcodeFunction : BobFunction
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(BarcodeFunction));
		private ZENRATOR_Barcode_Op zenratorOperator;

	    public BarcodeFunction()
	    {
	    }

	    public BarcodeFunction(string name, BarcodeParams parameters)
	        : base(name, parameters)
	    {
	        Init();
	    }

	    public BarcodeFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
			: base(nfm, dataSourceField, ap, cp, pp)
		{
			// Replaces a parameter object of any other type, so the casts to BarcodeParams in
			// Learn, Configure and WorkDocument hold.
			if (!(BobFunctionParams is BarcodeParams)) BobFunctionParams = new BarcodeParams();
		    Init();
		}

		private void Init()
		{
			// The operator name is built from the field name; for example, a field named Total
			// gets "__barcodeTotal".
			zenratorOperator = new ZENRATOR_Barcode_Op("__barcode" + Name);
			RegisterZENRATORInstance(zenratorOperator);
		}

		protected override void DefineTypes()
		{
			Parameters = typeof(BarcodeParams);
			ResultType = typeof(BobBarcodeResult);
		}

		protected override void DefineUI()
		{
			DisplayName = "Barcode";
		}

		public override BobResult ReadCloudResult(SerializationResult result)
		{
			// The cloud result is cast to a string serialization result, so any other kind throws
			// InvalidCastException; the barcode type is left empty.
			return new BobBarcodeResult(new BobStringResult((StringSerializationResult)result), string.Empty);
		}

		public override void RegisterEngines(ApplicationData applicationData)
		{
			// The ZENRATOR engine is created before the base registration so the operator registered in
			// Init has an engine to attach to.
			applicationData.CreateZENRATOREngine();
			base.RegisterEngines(applicationData);
		}

		public override void Configure(XmlNode node)
		{
			if (node != null)
			{
				// Picks the first child whose name attribute is BarcodeType; without such a child,
				// the configured type stays as it was.
				XmlNode typeNode = node.SelectSingleNode("*[@name='BarcodeType']");
				if (typeNode != null)
				{
					string type = typeNode.InnerText;
					(BobFunctionParams as BarcodeParams).Type = type;
				}
			}
		}

		public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
		{
			trace.WriteFinest("Barcode learn begin");
		    // Learning runs only without a configured type, which matches TranslateToMode: it
		    // reads the learned type only when Type is null.
		    if (((BarcodeParams)BobFunctionParams).Type == null)
		    {
                var valResultBarcode = (BobBarcodeResult)valResult;
		        var type = valResultBarcode.BarcodeType;
		        // When the validated result carries no type, the type is taken from whichever
		        // recognised result has a zone overlapping the validated zone.
		        if (String.IsNullOrEmpty(type))
		        {
		            var recResultBarcode = (BobBarcodeResult)recResult;
		            var matchingAlternative = FindMatchingAlternative(recResultBarcode, valResultBarcode);
		            if (matchingAlternative != null)
		                type = matchingAlternative.BarcodeType;
		        }
                if (!string.IsNullOrEmpty(type))
                {
                    trace.WriteFinest("Barcode learns type " + type);
                    zenratorOperator.Learn(type);
                }
            }
		}

		private BobBarcodeResult FindMatchingAlternative(BobBarcodeResult recResult, BobBarcodeResult valResult)
		{
		   // The main recognised result wins if its zone overlaps. Otherwise the first overlapping
		   // barcode alternative in TempResults is returned, or null if none overlaps.
		   if (recResult.Zone.IntersectsWith(valResult.Zone))
		        return recResult;
		    foreach (var alternative in recResult.TempResults.Where(x => x is BobBarcodeResult).Cast<BobBarcodeResult>())
		    {
		        if (alternative.Zone.IntersectsWith(valResult.Zone))
		            return alternative;
		    }
		   return null;
		}

		public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
		{
			BarcodeParams parameters = (BarcodeParams)BobFunctionParams;
			int mode;
			string expectedType;
			TranslateToMode(parameters, out mode, out expectedType);
			trace.WriteFinest($"Barcode working, mode '{mode}', expectedType '{expectedType ?? "(null)"}'");
			// A new engine is built for each call and disposed once Work returns; OnCheckContent
			// is passed in as its content callback.
			using (var barcodeEngine = new BarcodeEngine(Name, parameters.Type, mode, OnCheckContent))
			{
				var res = barcodeEngine.Work(runtimeDocument, usedPages, expectedType, false);
				trace.WriteFinest($"Barcode work, result: '{res.Value ?? "(null)"}', type '{res.BarcodeType ?? "(null)"}'");
				return res;
			}
		}

        private void TranslateToMode(BarcodeParams parameters, out int mode, out string expectedType)
        {
            mode = (int)BarcodeEngine.BarcodeMode.BarcodeAuto;
            expectedType = null;
            switch (parameters.Type)
            {
                case null:
                    // Only this case sets an expected type; every named type runs without one.
                    mode = (int)BarcodeEngine.BarcodeMode.BarcodeAutoWithForcedPrediction; // "experimental barcode-prediction"
                    expectedType = zenratorOperator.Usage();
                    break;
                case "CodeQR":
                    mode = (int) BarcodeEngine.BarcodeMode.AllBarcodes;
                    break;
                case "1dimensional":
                    mode = (int)BarcodeEngine.BarcodeMode.BarcodeAuto; // "1-dimensional barcode"
                    break;
                default:
                    mode = (int)BarcodeEngine.BarcodeMode.BarcodeAuto; // "barcode auto" is the fallback case
                    break;
            }
        }

	    /// <summary>
	    /// Overridable hook for checking content; the default returns the content unchanged.
	    /// </summary>
	    protected virtual string OnCheckContent(string content)
		{
			return content;
		}
	}
}
