using System;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Clients.Measures
{
    /// <summary>
    /// Both constructors are private, so only the nested classes can derive from it, and the two
    /// static fields are the only instances.
    /// </summary>
    internal abstract class MeasureType: IMeasureConverter
    {
        public abstract  MeasureTypes Type
        {
            get;
        }

        /// <summary>
        /// The integer conversions truncate rather than round.
        /// </summary>
        public abstract int    LoMetric2Measure( int number );
        public abstract double LoMetric2MeasureExt( int number );
        public abstract int    Measure2LoMetric( int number );
        public abstract int    Measure2LoMetricExt( double number );
        public abstract string LoMetric2Text( int number );

        public virtual string Name
        {
            get
            {
                return description;
            }
        }

        public virtual string UnitsName
        {
            get
            {
                return unitsName;
            }
        }

        public int Text2LoMetric( string text )
        {
            return Measure2LoMetricExt( Convert.ToDouble( text ) );
        }

        /// <summary>
        /// Both instances are built at type initialization, when their constructors read localized
        /// names from StringTable.
        /// </summary>
        public static readonly IMeasureConverter MeasureTypeMetric  = new MeasureTypeMM( );
        public static readonly IMeasureConverter MeasureTypeUS      = new MeasureTypeInches( );

        private sealed class MeasureTypeMM: MeasureType
        {
            public MeasureTypeMM(): base( "MeasureType.MM" ) {}
            public override MeasureTypes Type
            {
                get
                {
                    return MeasureTypes.METRIC;
                }
            }
            public override int    LoMetric2Measure( int number )
            {
                // One unit is a tenth of a millimetre here, so 25 gives 2 and the remainder is
                // dropped.
                return number / 10;
            }
            public override double LoMetric2MeasureExt( int number )
            {
                return number / 10.0;                
            }
            public override int    Measure2LoMetric( int number )
            {
                return number * 10;
            }
            public override int    Measure2LoMetricExt( double number )
            {
                // Adding 0.5 before the cast rounds halves up for positive input: 1.26 mm gives
                // 12.6 + 0.5 = 13.1, which becomes 13. Negative input truncates toward zero
                // instead.
                return ( int )( number * 10.0  + 0.5 );
            }
            public override string LoMetric2Text( int number )
            {
                // Formats with one decimal in the current culture, so 125 gives "12.5".
                return LoMetric2MeasureExt( number ).ToString("F1");
            }
        }

        private class MeasureTypeInches: MeasureType
        {
            public MeasureTypeInches(): base( "MeasureType.Inches" ) {}
            public override MeasureTypes Type
            {
                get
                {
                    return MeasureTypes.US;
                }
            }
            public override int    LoMetric2Measure( int number )
            {
                // With 254 units per inch, 300 gives 1.
                return number / 254;
            }
            public override double LoMetric2MeasureExt( int number )
            {
                return number / 254.0;
            }
            public override int    Measure2LoMetric( int number )
            {
                return number * 254;
            }
            public override int    Measure2LoMetricExt( double number )
            {
                // An input of 0.5 gives 127.5, which casts to 127, and 1.0 gives 254.5, which
                // casts to 254.
                return ( int )( number * 254.0 + 0.5 );
            }
            public override string LoMetric2Text( int number )
            {
                // Uses two decimals, so 254 gives "1.00" and 100 gives "0.39".
                return LoMetric2MeasureExt( number ).ToString("F2");
            }
        }

        #region hidden members

        /// <summary>
        /// Looks up the display name by the resource key and the units name by the key plus
        /// ".UnitsName", for example "MeasureType.MM.UnitsName".
        /// </summary>
        private MeasureType( string resource )
        {
            description  = StringTable.GetString( resource );
            unitsName    = StringTable.GetString( resource + ".UnitsName" );
        }

        private MeasureType()
        {
        }

        private string description;
        private string unitsName;

        #endregion

    }
}
