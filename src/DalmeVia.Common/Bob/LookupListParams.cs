/*
 * Holds the settings of a lookup-list function and turns them into snapmatch engine parameters.
 * The settings are the staging table id or import file, the compactness distances and columns, and
 * the column confidence conditions. CheckParameters rejects settings that cannot be used, and
 * TranslateToSnapmatchParams builds the engine's Parameters from them and the subfield names
 * passed in. LookupListItemParams only fixes its own Id and Name.
 */
using System;
using System.Collections.Generic;
using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.SnapMatch.Core;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Bob
{
    public class LookupListItemParams : BobParams
    {
        public LookupListItemParams()
        {
            Init();
        }
        public LookupListItemParams(string name, string id) : base(name, id)
        {
            Init();
        }

        private void Init()
        {
            Id = typeof(LookupListFunction).FullName + "_Item";
            Name = "Lookup list item";
        }
    }
    
    public class LookupListParams : BobParams
    {
        public LookupListParams()
        {
            Init();
        }
        public LookupListParams(string name, string id) : base(name, id)
        {
            Init();
        }

        // Compactness
        public bool CompactnessEnabled { get; set; }

        public Int32 CompactnessHorMaxMatchesDistance { get; set; } 
        public Int32 CompactnessVerMaxMatchesDistance { get; set; }
        public List<string> CompactnessColumns { get; set; }

        public List<ColumnConfidenceConditions> ConditionsList { get; set; }

        // Table/Source File
        public string LookupID { get; set; }
        public string OriginalSourceFile { get; set; }

        /// <summary>
        /// XmlIgnore keeps this out of the saved XML, so after loading it holds the false that Init
        /// sets.
        /// </summary>
        [XmlIgnore]
        public bool NewImport { get; set; }

        /// <summary>
        /// XmlIgnore keeps this out of the saved XML, so after loading it holds the empty array
        /// that Init sets.
        /// </summary>
        [XmlIgnore]
        public string[] Columns { get; set; }

        private void Init()
        {
            Id = typeof(LookupListFunction).FullName;
            Name = "Lookuplist";
            Columns = new string[0];
            LookupID = String.Empty;
            NewImport = false;
            OriginalSourceFile = String.Empty;
            CompactnessColumns = new List<String>();
            ConditionsList = new List<ColumnConfidenceConditions>();
        }

        /// <summary>
        /// Compactness counts as on when either distance is above zero; CompactnessEnabled is not
        /// read here. For example, distances 0 and 5 with no columns selected fail the second
        /// check, while distances 0 and 0 with one column selected fail the third.
        /// </summary>
        public override void CheckParameters()
        {
            bool compactNessEnabled = (CompactnessHorMaxMatchesDistance > 0 || CompactnessVerMaxMatchesDistance > 0);
            bool compactNessColumnsChecked = CompactnessColumns.Any();

            if (string.IsNullOrEmpty(LookupID) && string.IsNullOrEmpty(OriginalSourceFile))
            {
                throw new Exception("Please enter either a staging table or import a lookup list file");
            }

            if (compactNessEnabled && !compactNessColumnsChecked)
            {
                throw new Exception("Please select columns for compactness, or disable compactness by setting all distances to 0");
            }

            if (!compactNessEnabled & compactNessColumnsChecked)
            {
                throw new Exception("Please provide a distance for compactness, or deselect all columns");
            }
        }

        /// <summary>
        /// Each subfield name becomes one engine column, in the given order.
        /// </summary>
        public static Parameters TranslateToSnapmatchParams(LookupListParams parameters, string[] subfields)
        {
            var columns = new Columns();
            foreach (var subfield in subfields)
            {
                columns.Add(new Column(subfield));
            }

            CompactnessParameters snapmatchCompactnessParams = new CompactnessParameters()
            {
                HorMaxMatchesDistance = parameters.CompactnessHorMaxMatchesDistance,
                VerMaxMatchesDistance = parameters.CompactnessVerMaxMatchesDistance,
            };

            // Only the counts are compared, not the names, so 3 selected columns against 3
            // subfields sets AllColumns. With no columns and no subfields, 0 equals 0 and
            // AllColumns is set as well.
            if (parameters.CompactnessColumns.Count == columns.Count) // All selected
            {
                snapmatchCompactnessParams.AllColumns = true;
            }
            else // None or a few selected
            {
                snapmatchCompactnessParams.AllColumns = false;
                snapmatchCompactnessParams.CompactColumns = parameters.CompactnessColumns;
            }

            // The BindingList is built over the parameters' own list rather than a copy of it.
            ColumnConfidenceConditionsList columnConfidenceConditionsList = new ColumnConfidenceConditionsList()
            {
                ConditionsList = new BindingList<ColumnConfidenceConditions>(parameters.ConditionsList)
            };

            // The nested initializers set members on the objects that Parameters already holds
            // rather than replacing those objects. The import fields take the engine's code page
            // and separator, the import file name and a double-quote text delimiter. UsedPages is
            // fixed at 1000.
            return new Parameters()
            {
                ColumnConfidenceConditionsList = columnConfidenceConditionsList,
                CoreParameters = { Columns = columns },
                ImportParameters = { CodePage = SnapmatchEngine.CodePage, ImportFileName = parameters.OriginalSourceFile, Separator = SnapmatchEngine.Separator,
                    TextDelimiter = FileDataReader.TextDelimiters.DoubleQuote},
                RuntimeParameters =
                {
                    CompactParams = snapmatchCompactnessParams,
                    UsedPages = 1000
                }
            };
        }
    }
}
