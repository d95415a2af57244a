/*
 * Wraps an OCR classifier setting node: a text processing mode and three boolean switches, each
 * read and written through a typed parameter under its own fixed id, plus a shared table of
 * language names. The table is built once by the static constructor and belongs to no instance,
 * while the properties act only on the current node's Params. The booleans are marshalled as
 * one-byte values for native and COM callers.
 */
namespace DrabeTix.IdsKernel
{
    using System;
    using System.Runtime.InteropServices;

    internal class OcrClassifierSettingImpl : NodeImpl, IOcrClassifierSetting
    {

        /// <summary>
        ///  Language as string
        /// </summary>
        static public string[] LanguageStrings;

        /// <summary>
        /// The runtime runs this constructor once, before the first instance is created or any
        /// static member is accessed, so LanguageStrings is already filled whenever code reads it.
        /// </summary>
        static OcrClassifierSettingImpl()	
        {
            // Entries are upper-case identifiers joined by underscores, from AFRIKAANS at index 0
            // to ZULU as the last entry. The order is mostly but not strictly alphabetical (LATVIA
            // comes before LATIN), so a lookup has to scan the array rather than binary-search it.
            // The array is one shared instance, so a change made through it is seen by every
            // reader.
            LanguageStrings = new string[] {
                "AFRIKAANS",
                "ALBANIAN",
                "ANDORRA",
                "ARGENTINA",
                "AUSTRALIA",
                "AUSTRIA",
                "AZERBAIJAN_CYRILLIC",
                "AZERBAIJAN_LATIN",
                "BALTIC",
                "BASQUE",
                "BELARUS",
                "BELGIUM",
                "BOSNIA_LATIN",
                "BRAZIL",
                "BULGARIA",
                "CANADA",
                "CATALAN",
                "CENTRAL_AMERICA",
                "CENTRAL_EUROPE",
                "CHILE",
                "CHINA_SIMPLIFIED",
                "CHINA_TRADITIONAL",
                "CHINA_TRADITIONAL_HK",
                "COLOMBIA",
                "CROATIA",
                "CYRILLIC",
                "CZECH_REPUBLIC",
                "DENMARK",
                "ESTONIA",
                "FAROESE",
                "FINLAND",
                "FRANCE",
                "FRISIAN",
                "GERMANY",
                "GREECE",
                "GUARANI",
                "HANI",
                "HEBREW",
                "HUNGARY",
                "ICELAND",
                "INDONESIAN",
                "IRELAND",
                "ITALY",
                "JAPAN",
                "KAZAKHSTAN_CYRILLIC",
                "KAZAKHSTAN_LATIN",
                "KIRUNDI",
                "KOREA",
                "KYRGYZSTAN_CYRILLIC",
                "LATVIA",
                "LATIN",
                "LIECHTENSTEIN",
                "LITHUANIA",
                "LUXEMBOURG",
                "MACEDONIA",
                "MALAY",
                "MEXICO",
                "NETHERLANDS",
                "NEW_ZEALAND",
                "NORWAY",
                "POLAND",
                "PORTUGAL",
                "QUECHUA",
                "RHAETO_ROMANIC",
                "ROMANIA",
                "RUSSIAN_FEDERATION",
                "RWANDA",
                "SCANDINAVIA",
                "SERBIA_CYRILLIC",
                "SERBIA_LATIN",
                "SHONA",
                "SLOVAKIA",
                "SLOVENIA",
                "SOMALI",
                "SORBIAN",
                "SOUTH_AFRICA",
                "SOUTH_AMERICA",
                "SOUTH_AMERICA_SPANISH",
                "SPAIN",
                "SWAHILI",
                "SWEDEN",
                "SWITZERLAND",
                "TAJIKISTAN_CYRILLIC",
                "THAILAND",
                "THAILAND_ENGLISH",
                "TURKEY",
                "TURKMENISTAN_CYRILLIC",
                "TURKMENISTAN_LATIN",
                "UKRAINE",
                "UNITED_KINGDOM",
                "UNITED_STATES",
                "UZBEKISTAN_CYRILLIC",
                "UZBEKISTAN_LATIN",
                "VENEZUELA",
                "VIETNAM",
                "VIETNAM_ENGLISH",
                "WESTERN_EUROPE",
                "WOLOF",
                "XHOSA",
                "ZULU"
            };
        } // static ctor


        public virtual ETextProcessingMode ParamETextProcessingMode
        {
            get
            {
                // The mode is held as an IInt; the getter casts it to ETextProcessingMode without
                // a range check, so an integer that matches no enum member comes back as that raw
                // value.
                return (ETextProcessingMode)((IInt)(Params.At(8086))).Value; 
            }
            set 
            { 
                ((IInt)(Params.At(8086))).Value = (System.Int32)value;
            }
        } // property


        public virtual bool ParamImageIsClean
        {
            // MarshalAs U1 makes the getter's bool cross to native code as one byte, and the
            // setter below does the same for its argument; the other boolean flags in this class
            // use the same form.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)(Params.At(8077))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8077))).Value = value;
            }
        } // property


        public virtual bool ParamCacheResult
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Same pattern as ParamImageIsClean, applied to its own parameter id.
                return ((IBool)(Params.At(8078))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8078))).Value = value;
            }
        } // property


        public virtual bool ParamCollectAllConfidences
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Same pattern again, applied to a separate IBool parameter id.
                return ((IBool)(Params.At(8079))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8079))).Value = value;
            }
        } // property

    } // class OcrClassifierSettingImpl
} // namespace DrabeTix.IdsKernel
