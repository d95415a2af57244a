using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;

namespace Nordaza.Clients.Measures
{
    /// <summary>
    /// COM-visible converter between tenth-millimetre values and the configured unit; every call
    /// delegates to one of the shared MeasureType instances.
    /// </summary>
    [ComVisible(true)]
    [Guid("C55BCEAF-05C9-4c6d-BEDC-1AF65BD93B49"),
    ProgId("Nordaza.Clients.Measures_Scan.MeasureConverter")]
    public class MeasureConverter: IMeasureConverter
    {
        /// <summary>
        /// Defaults to millimetres, which stays in effect if reading the setting fails in the
        /// constructor.
        /// </summary>
        private IMeasureConverter measureType = MeasureType.MeasureTypeMetric;

        /// <summary>
        /// Konstructor
        /// </summary>
        public MeasureConverter()
        {
            try
            {
                // Any failure here is swallowed and the metric default is kept.
                Settings.IMeasurementSettings ms = new Settings.MeasurementSettings();
                MeasureTypes mt = (MeasureTypes)ms.Measurement;
                // Resolves the system choice to metric or US so only those two values reach the
                // branch below.
                TransformSystemType( ref mt );
                if ( mt == MeasureTypes.METRIC )
                {
                    measureType = MeasureType.MeasureTypeMetric;
                }
                else
                {
                    // Every value other than METRIC, including unknown stored numbers, selects
                    // inches.
                    measureType = MeasureType.MeasureTypeUS;
                }
            }
            catch( Exception )
            {
            }
        }

        /// <summary>
        /// information about type
        /// </summary>
        public MeasureTypes Type
        {
            get
            {
                return measureType.Type;
            }
        }

        /// <summary>
        /// information about type
        /// </summary>
        public string Name
        {
            get
            {
                return measureType.Name;
            }
        }

        /// <summary>
        /// information about type
        /// </summary>
        public string UnitsName
        {
            get
            {
                return measureType.UnitsName;
            }
        }

        /// <summary>
        /// Lo metric to other if metric 
        /// number: value to convert
        /// </summary>
        public int LoMetric2Measure(
              int number
            )
        {
            return measureType.LoMetric2Measure( number );
        }


        /// <summary>
        /// Lo metric to other if metric 
        /// number: value to convert
        /// </summary>
        public double LoMetric2MeasureExt(
              int number
            )
        {
            return measureType.LoMetric2MeasureExt( number );
        }


        /// <summary>
        /// other if metric to Lo metric 
        /// number: value to convert
        /// </summary>
        public int Measure2LoMetric(
              int number
            )
        {
            return measureType.Measure2LoMetric( number );
        }

        /// <summary>
        /// other if metric to Lo metric 
        /// number: value to convert
        /// </summary>
        public int Measure2LoMetricExt(
              double number
            )
        {
            return measureType.Measure2LoMetricExt( number );
        }


        /// <summary>
        /// convert text (digit) to Lo metric 
        /// text: value to convert
        /// </summary>
        public int Text2LoMetric(
              string text
            )
        {
            return measureType.Text2LoMetric( text );
        }

        /// <summary>
        /// edit string for actual units
        /// </summary>
        public string LoMetric2Text( int number )
        {
            return measureType.LoMetric2Text( number );
        }


        #region hidden Members

        [DllImport("kernel32.dll", EntryPoint = "GetLocaleInfo", CharSet = CharSet.Unicode)]
        private static extern int GetLocaleInfo( int Locale, int LCType, [Out,MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpLCData, int cchData );

        /// <summary>
        /// resolves the system measure type from the locale setting
        /// </summary>
        private void TransformSystemType( ref MeasureTypes mt )
        {
            if ( mt != MeasureTypes.SYSTEM )
                return;
            // Capacity 2 fits the one-digit indicator plus its terminator.
            StringBuilder Indicator = new StringBuilder( 2 );
            GetLocaleInfo( CultureInfo.CurrentCulture.LCID, LOCALE_IMEASURE, Indicator, (int)Indicator.Capacity );
            // A "0" indicator means metric; anything else, including an empty buffer when the call
            // fails, is treated as US.
            if ( Indicator.ToString() == "0" )
                mt = MeasureTypes.METRIC;
            else
                mt = MeasureTypes.US;
            return;
        }


        const int LOCALE_IMEASURE           = 0x0000000D;
        #endregion

    }
}
