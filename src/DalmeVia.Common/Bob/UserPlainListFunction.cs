/*
 * Builds a list-of-strings field result from a ZENRATOR list operator and from DSE rule engines
 * run page by page. When the single-value subfunction is on, a voting operator decides whether the
 * list or a one-item result from the subfunction is kept. The named constructors run Init, which
 * creates and registers the operators the parameters ask for. RegisterEngines creates the matching
 * engines and InitDocument prepares the DSE operator and the subfunction. WorkDocument then
 * merges, filters, sorts and normalizes results and stores the raw list and single results in
 * TempResults, where Learn finds them again under the same names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using ContSelfAdapt;
using DrabeTix.Act.Core;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using DrabeTix.USE;
using ProjectBaseIEE;
using DalmeVia.Common;
using Field = DrabeTix.Data.Xml.Field;
namespace Bob
{
	[Serializable]
	public class UserPlainListFunction : BobFunction
	{
		/// <summary>
		/// Created by Init only when UseZENRATOR is set; WorkDocument and Learn use it behind the
		/// same flag.
		/// </summary>
		protected ZENRATOR_Simple_Op ZENRATOROperatorHandle;
		public List<string> AdditionalDseFields { get; set; }
		/// <summary>
		/// GetCurrentMethod runs in a constructor here, so the tracer is named after
		/// UserPlainListFunction, also in subclasses.
		/// </summary>
		protected ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer( MethodBase.GetCurrentMethod().DeclaringType );

		private ZENRATOR_List_Voting_Op votingHandle;

		private UserPlainFieldFunction stringFieldHandle;

		/// <summary>
		/// Set from the shared static Cols array, so ColNames[0] is
		/// BobStringsResult.DefaultColName; it names the column of both ZENRATOR and DSE results.
		/// </summary>
		protected string[] ColNames;

		/// <summary>
		/// These names tag the temporary results that WorkDocument stores and Learn looks up; both
		/// sides must use the same strings.
		/// </summary>
		private static readonly string listName = "List";
		private static readonly string singleFieldName = "Single";

		/// <summary>
		/// This constructor does not run Init, so the operator handles, ColNames and
		/// AdditionalDseFields remain unset.
		/// </summary>
		public UserPlainListFunction() : base()
		{ 
			ResultType = typeof( BobStringsResult ); 
		}
		
		public UserPlainListFunction( string name )
			: this( name, new UserPlainListParams() )
		{
		}

		public UserPlainListFunction( string name, UserPlainListParams parameters )
			: base( name, parameters )
		{
			Init();
		}

		public UserPlainListFunction( NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap
			, CommonProperties cp, PresentationProperties pp )
			: base( nfm, dataSourceField, ap, cp, pp )
		{
			// Parameters already supplied by the base constructor are kept; Init casts them to
			// UserPlainListParams, so any other type fails there.
			if ( BobFunctionParams == null )
				BobFunctionParams = new UserPlainListParams();
			Init();
		}

		#region Public functions

		public override BobResult ConvertToBobResult( IField datapoolField )
		{
			return new BobStringsResult( datapoolField );
		}

		#endregion

		#region Protected functions

		protected override void DefineTypes()
		{
			Parameters = typeof( UserPlainListParams );
			ResultType = typeof( BobStringsResult );
		}

		protected override void DefineUI()
		{
			PresentationProperties.ControlType = ControlType.List;
			DisplayName = "List";
		}

		#endregion

		#region Private functions

		private void Init()
		{
			ColNames = Cols;
			UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;
			if ( parameters.UseZENRATOR )
			{
				// The fourth argument is true for Fixed or LeftAligned positions and the fifth for
				// the StringMatch type.
				ZENRATOROperatorHandle = new ZENRATOR_Simple_Op( ColNames[0], Name, false,
					parameters.ZENRATORPosition == ZENRATOR_Position.Fixed || parameters.ZENRATORPosition == ZENRATOR_Position.LeftAligned,
					parameters.ZENRATORType == ZENRATOR_Type.StringMatch ) 
					{
						TableName = dataSourceField.Name,
						ColNames = ColNames
					};
				RegisterZENRATORInstance( ZENRATOROperatorHandle );

				// The voting operator and the single-value subfunction exist only when ZENRATOR is on,
				// so later uses check both flags.
				if ( parameters.UseSubStringField )
				{
					votingHandle = new ZENRATOR_List_Voting_Op( Name );
					RegisterZENRATORInstance( votingHandle );
					// The subfunction must exist before its instances can be registered as
					// dependents.
					CreateSubFunction();
					RegisterDependentZENRATORInstances( stringFieldHandle );
				}
			}
			// Starts empty; any names added later are queried by WorkDocument after UserFieldName.
			AdditionalDseFields = new List<string>();
		}

		public override BobResult ReadCloudResult( SerializationResult result )
		{
			// The serialized result must be a StringsSerializationResult, or the cast throws.
			return new BobStringsResult( (StringsSerializationResult)result );
		}

		private void CreateSubFunction()
		{
			// Example: a list named "Items" gets a subfunction named "Items_subfunction1".
			stringFieldHandle = new UserPlainFieldFunction( Name + "_subfunction1" );
		}

		public override void RegisterEngines( ApplicationData applicationData )
		{
			base.RegisterEngines( applicationData );
			UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;
			if ( parameters.UseZENRATOR )
				applicationData.CreateZENRATOREngine();
			// The engine created here must match the one WorkDocument reads: DSEEngine for
			// scenario DSE, UserDSEEngine otherwise.
			if ( parameters.UseDSE )
			{
				if ( parameters.UseScenarioDSE )
					applicationData.CreateDSEEngine();
				else
					applicationData.CreateUserDSEEngine();
			}
		}

		public override void InitDocument( ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters )
		{
			UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;
			// With no user field name, no DSE operator is registered.
			if ( !string.IsNullOrEmpty( parameters.UserFieldName ) )
				BobApplication.AddDSEOperator( parameters.UserFieldName, parameters.UsedPages );

			base.InitDocument( applicationData, doc, xmlParameters );
			if ( parameters.UseZENRATOR && parameters.UseSubStringField )
			{
				stringFieldHandle.InitDocument( applicationData, doc, xmlParameters );
			}
		}

		
		/// <summary>
		/// Learning happens only with ZENRATOR; DSE-only setups learn nothing here.
		/// </summary>
		public override void Learn( BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer )
		{
			BobStringsResult recResultList = (BobStringsResult)recResult;
			BobStringsResult valResultList = (BobStringsResult)valResult;

			// Starts empty and is replaced by whichever recognition side applies below.
			var fieldsRec = new CompactTableField[0];
			var fieldsVal = valResultList.ToCompactFields();

			UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;
			if ( parameters.UseZENRATOR )
			{
				if ( parameters.UseSubStringField )
				{
					// SingleOrDefault throws if two temporary results share the name; if one is
					// missing, an empty result stands in for it.
					BobStringsResult listResult = (BobStringsResult)recResult.TempResults.Where( x => x is BobStringsResult && x.Name == listName ).SingleOrDefault();
					BobStringsResult singleResult = (BobStringsResult)recResult.TempResults.Where( x => x is BobStringsResult && x.Name == singleFieldName ).SingleOrDefault();
					if ( listResult == null )
						listResult = new BobStringsResult( listName );
					if ( singleResult == null )
						singleResult = new BobStringsResult( stringFieldHandle.Name );
					// With the subfunction on, the list operator learns from its own raw list
					// stored by WorkDocument, not from the voted and merged result.
					fieldsRec = listResult.ToCompactFields();

					ZENRATOROperatorHandle.Learn( fieldsRec, tempReader, fieldsVal, layout, fieldNormalizer );
					// The subfunction learns only when the validated list has exactly one entry;
					// with three entries only the list operator and the voting operator learn.
					if ( valResultList.Elements.Length == 1 )
					{
						BobStringResult stringResult = singleResult.Elements.Any() ? singleResult.Elements[0] as BobStringResult :
							new BobStringResult( stringFieldHandle.Name );

						BobStringResult stringResultVal = valResultList.Elements[0] as BobStringResult;
						stringResult.Name = stringFieldHandle.Name;
						// This renames the element inside valResultList as well, so both sides
						// carry the subfunction's name.
						stringResultVal.Name = stringFieldHandle.Name;

						stringFieldHandle.Learn( stringResult, tempReader, stringResultVal, layout, fieldNormalizer );
					}

					// The voting operator compares both raw results with the validated list; the
					// return skips the plain path below.
					votingHandle.Learn( listResult, singleResult, valResultList, layout );
					return;
				}

				// Without the subfunction the final recognized list is the recognition side.
				fieldsRec = recResultList.ToCompactFields();
				ZENRATOROperatorHandle.Learn( fieldsRec, tempReader, fieldsVal, layout, fieldNormalizer );
			}
		}

		public override BobResult WorkDocument( ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname )
		{
			UserPlainListParams parameters = (UserPlainListParams)BobFunctionParams;
			List<BobResult> ResultZENRATOR = new List<BobResult>();
			List<BobResult> ResultDSE = new List<BobResult>();
			List<BobResult> ResultsAfterDSE = new List<BobResult>();
			BobStringResult stringResultBest = null;
			BobStringsResult listResultBest = null;

			if ( parameters.UseZENRATOR )
			{
				// With ZENRATOR off, ResultZENRATOR stays empty and only DSE results can appear.
				listResultBest = ZENRATOROperatorHandle.Usage( applicationData, runtimeDocument, usedPages, Name );
				if ( parameters.UseSubStringField )
				{
					stringResultBest = (BobStringResult)stringFieldHandle.WorkDocument( applicationData, usedPages, cultures, parentname );

					decimal qualityList = votingHandle.QualityList( runtimeDocument );
					decimal qualityString = votingHandle.QualitySingle( runtimeDocument );

					trace.WriteFinest( "List voting: Quality list " + qualityList + "; Quality single " + qualityString );

					bool listNotEmpty = listResultBest.Elements.Any();
					bool stringNotEmpty = !string.IsNullOrEmpty( stringResultBest.Value );

					trace.WriteFinest( "List result: " + (listNotEmpty ? listResultBest.ToString() : "(empty)") );
					trace.WriteFinest( "Single result: " + (stringNotEmpty ? stringResultBest.Value : "(empty)") );

					// Example: list non-empty with quality 0.6 and single non-empty with quality
					// 0.7 fails here, so the single result wins; with the single empty, 0.6 keeps
					// the list. A tie goes to the list.
					if ( listNotEmpty && qualityList >= 0.5M && ( qualityList >= qualityString || !stringNotEmpty ) )
					{
						ResultZENRATOR = listResultBest.Elements.ToList();
						trace.WriteFinest( "Preferring list result" );
					}
					else
					{
						// If neither reaches 0.5, ResultZENRATOR stays empty.
						if ( stringNotEmpty && qualityString >= 0.5M )
						{
							ResultZENRATOR = new List<BobResult> { stringResultBest };
							trace.WriteFinest( "Preferring single result" );
						}
						else
							trace.WriteFinest( "Preferring neither list nor single result" );
					}
				}
				else
				{
					// Without the subfunction every list element is taken, with no voting.
					ResultZENRATOR = listResultBest.Elements.ToList();
				}
			}

			if ( parameters.UseDSE )
			{
				// UserFieldName comes first; unset or empty names are skipped below.
				var fields = new List<string> { parameters.UserFieldName };
				fields.AddRange( AdditionalDseFields );

				foreach ( var field in fields )
				{
					if ( string.IsNullOrEmpty( field ) )
						continue;

					foreach ( int pageNo in runtimeDocument.GetUsedPageNumbers( usedPages ) )
					{
						XmlNode xmlResult;
						if ( parameters.UseScenarioDSE )
							xmlResult = applicationData.DSEEngine.WorkPage( field, pageNo );
						else
							xmlResult = ( (DSEEngine)applicationData.UserDSEEngine ).WorkPage( field, pageNo );

						// Pages where the engine returns nothing add no results.
						if ( xmlResult == null )
							continue;

						var dseResult = new ZenratorFld( xmlResult, runtimeDocument.PoolDoc.OwnerDataPool, "./alternatives/*" );
						// A result whose State is still the default value adds nothing.
						if ( dseResult.State != default( DataState ) )
						{
							// Each field becomes a string result in column ColNames[0], tagged
							// with its page; the page source is cloned for each page.
							ResultDSE.AddRange( dseResult.GetFieldList( (Source)( (DataNode)runtimeDocument.PoolDoc.Sources[pageNo] ).Clone() )
								.Select( f => new BobStringResult( f, ColNames[0], pageNo ) ).ToList() );
						}
					}
				}
			}

			// Both filters below use a strict "greater than", so a confidence of exactly 15 is
			// dropped.
			int ThresholdConfidenceZENRATOR = 15;
			int ThresholdConfidenceDSE = 15;

			if ( parameters.UseZENRATOR && parameters.UseDSE )
			{
				// DSE hits that share a page and overlap a kept ZENRATOR zone are treated as
				// duplicates; only non-overlapping DSE hits above the threshold are added.
				IEnumerable<BobResult> resultZENRATORFiltered = ResultZENRATOR.Where( r => r.Confidence > ThresholdConfidenceZENRATOR );
				// Every ZENRATOR result above the threshold is paired with every DSE result. A DSE
				// hit overlapping several of them appears several times here, which Except below
				// removes, since it returns distinct elements.
				IEnumerable<BobResult> resultDSEContained = resultZENRATORFiltered
					.SelectMany( ru => ResultDSE, ( ru, ds ) => new { ru, ds } )
					.Where( a => a.ds.PageNumber == a.ru.PageNumber && a.ds.Zone.IntersectsWith( a.ru.Zone ) )
					.Select( a => a.ds );
				// Example: a ZENRATOR hit on page 2 with confidence 80 removes an overlapping DSE
				// hit on page 2. A DSE hit on page 3 with confidence 40 is kept, and one with
				// confidence 10 is dropped.
				IEnumerable<BobResult> resultDSEOrphan = ResultDSE.Except( resultDSEContained ).Where( r => r.Confidence > ThresholdConfidenceDSE );

				ResultsAfterDSE.AddRange( resultZENRATORFiltered );
				ResultsAfterDSE.AddRange( resultDSEOrphan );
			}
			else if ( parameters.UseZENRATOR )
			{
				ResultsAfterDSE.AddRange( ResultZENRATOR.AsEnumerable().Where( r => r.Confidence > ThresholdConfidenceZENRATOR ) );
			}
			else
			{
				// This branch also runs with both flags off; ResultDSE is then empty and the field
				// returns no entries.
				ResultsAfterDSE.AddRange( ResultDSE.Where( r => r.Confidence > ThresholdConfidenceDSE ) );
			}

			// Results are read by page, then top to bottom, then left to right; the cast expects
			// every entry to be a BobStringResult.
			BobStringResult[] onlyStrings = ResultsAfterDSE.OrderBy( f => f.PageNumber ).ThenBy( f => f.Zone.Y ).ThenBy( f => f.Zone.X ).Cast<BobStringResult>().ToArray();

			var results = new BobStringResult[onlyStrings.Length];
			for ( int cnt = 0; cnt < onlyStrings.Length; cnt++ )
			{
				CultureInfo rcfCulture;
				// Each entry is normalized separately; the culture returned is not used.
				var r = (BobStringResult)NormalizeResult( onlyStrings[cnt], applicationData.FieldNormalizer, parentname, out rcfCulture );
				results[cnt] = r;
			}

			BobStringsResult result = new BobStringsResult( Name, results.ToArray() );

			if ( parameters.UseZENRATOR && listResultBest != null )
			{
				// The raw list is stored under listName so that Learn can find it. Renaming
				// changes the operator's result object itself.
				listResultBest.Name = listName;
				result.TempResults.Add( listResultBest );
			}

			if ( parameters.UseSubStringField && stringResultBest != null )
			{
				// The subfunction's result is wrapped as a one-item list under singleFieldName,
				// and its TempResultsCF are carried up to the list result.
				BobStringsResult stringsResult = new BobStringsResult( singleFieldName, new[] { stringResultBest } );
				result.TempResults.Add( stringsResult );
				result.TempResultsCF.AddRange( stringResultBest.TempResultsCF );
			}

			return result;
		}
		#endregion

		#region Public Properties

		public override bool CanHaveCustomSubfield
		{
			get
			{
				// Reading this property also sets the first field's label to a single space before
				// returning false.
				Fields[0].PresentationProperties.Label = " ";
				return false;
			}
		}

		/// <summary>
		/// One column only; ColNames refers to this same array.
		/// </summary>
		static readonly string[] Cols = new string[] { BobStringsResult.DefaultColName };
		public override string[] Subfields => Cols;

		public override IEnumerable<Field> ToDataPool( BobResult myResult, Document doc )
		{
			// Conversion is left to the result itself.
			return myResult.ToDataPool( doc );
		}

		#endregion

	}
}
