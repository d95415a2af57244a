/*
 * Defines the barcode kinds, spot-filter modes and search orders, and a field description holding
 * barcode reading settings with their defaults. RsoBarCodeProjectCreator copies each setting into
 * the engine's barcode field: the enabled-type flags by enum member name, the two mode enums by
 * numeric value, and the numbers through engine setters that check their ranges.
 */
using System;

namespace RsoApi
{
    /// <summary>
    /// Member names must match the engine's barcode-type flag names, since SetBarCodeTypeEnabled
    /// looks flags up by name, and the values must run from 0 without gaps because they index
    /// BarCodeTypes.
    /// </summary>
    public enum BarCodeType
    {
        Code11,
        Code128,
        Codabar,
        Cip,
        Code39,
        ExtendedDataMegaCode,
        Industrial_2_of_5,
        Interleaved_2_of_5,
        Matrix_2_of_5,
        MacroDataMatrix,
        MacroPdf417,
        Ean8,
        Ean13,
        Postnet,
        QR,
        RandomWeigth,
        Stroke,
        Upca,
        Upce
    }
    /// <summary>
    /// Cast numerically to BarCodeField.ESpotFilter, so the member order must match that engine
    /// enum.
    /// </summary>
    public enum SpotFilterMode
    {
        On,
        Off,
        Automatic,
        User_Defined
    }
    /// <summary>
    /// Cast numerically to BarCodeField.ESearchOrder, so the member order must match that engine
    /// enum.
    /// </summary>
    public enum BarCodeSearchOrder
    {
        SmallMediumLarge,
        SmallLargeMedium,
        MediumSmallLarge,
        MediumLargeSmall,
        LargeSmallMedium,
        LargeMediumSmall
    }
    /// <summary>
    /// Names the creator by its full type name, so renaming or moving RsoBarCodeProjectCreator
    /// requires changing this string.
    /// </summary>
    [RsoProjectCreatorType("RsoApi.RsoBarCodeProjectCreator")]
    public class RsoBarCodeFieldDescription : RsoFieldDescription
    {
        /// <summary>
        /// One flag per BarCodeType, indexed by the enum value, so barCodeTypes[1] is Code128.
        /// </summary>
        private bool[] barCodeTypes = new bool[Enum.GetNames(typeof(BarCodeType)).Length];
        private int numberBarCodes = 1;
        private bool verifyChecksum = false;
        private bool fixedLength = false;
        private int length = 6;
        /// <summary>
        /// The creator reports values the engine rejects with a cited range of 1 to 10.
        /// </summary>
        private int imageQuality = 5;
        /// <summary>
        /// No initializer, so it starts as On, the first member.
        /// </summary>
        private SpotFilterMode spotFilter;
        private BarCodeSearchOrder searchOrder = BarCodeSearchOrder.SmallMediumLarge;
        private bool horizontalBarCodes = true;
        private bool verticalBarCodes = false;
        private bool skewedBarCodes = false;
        /// <summary>
        /// The creator cites 0 to 10000000000 as the range for width and height.
        /// </summary>
        private double userDefinedWidth = 0.0;
        private double userDefinedHeight = 0.0;

        /// <summary>
        /// Constructor
        /// </summary>
        public RsoBarCodeFieldDescription()
        {
            // Nine types start enabled; Code11, Code39, Interleaved_2_of_5, Ean13, Postnet, QR,
            // RandomWeigth, Stroke, Upca and Upce start disabled.
            barCodeTypes[(int)BarCodeType.Code128] = true;
            barCodeTypes[(int)BarCodeType.Codabar] = true;
            barCodeTypes[(int)BarCodeType.Cip] = true;
            barCodeTypes[(int)BarCodeType.ExtendedDataMegaCode] = true;
            barCodeTypes[(int)BarCodeType.Industrial_2_of_5] = true;
            barCodeTypes[(int)BarCodeType.Matrix_2_of_5] = true;
            barCodeTypes[(int)BarCodeType.MacroDataMatrix] = true;
            barCodeTypes[(int)BarCodeType.MacroPdf417] = true;
            barCodeTypes[(int)BarCodeType.Ean8] = true;
        }

        /// <summary>
        /// BarCode Types
        /// </summary>
        public bool[] BarCodeTypes
        {
            get { return barCodeTypes; }
            // A replacement array needs one entry per BarCodeType in enum order; a shorter one
            // makes SetBarCodeTypeEnabled index past its end.
            set { barCodeTypes = value; }
        }

        /// <summary>
        /// Number of bar codes
        /// </summary>
        public int NumberBarCodes
        {
            get { return numberBarCodes; }
            // Checked only when the project is built; the creator cites a range of 0 to 100.
            set { numberBarCodes = value; }
        }

        /// <summary>
        /// Verify checksum relevant bar code types
        /// </summary>
        public bool VerifyChecksum
        {
            get { return verifyChecksum; }
            set { verifyChecksum = value; }
        }

        /// <summary>
        /// Fixed length
        /// </summary>
        public bool FixedLength
        {
            get { return fixedLength; }
            set { fixedLength = value; }
        }
    
        /// <summary>
        /// Expected length
        /// </summary>
        public int Length
        {
            get { return length; }
            // Also checked at project build time, with a cited range of 0 to 100.
            set { length = value; }
        }

        /// <summary>
        /// Image quality
        /// </summary>
        public int ImageQuality
        {
            get { return imageQuality; }
            set { imageQuality = value; }
        }

        /// <summary>
        /// Spotfilter
        /// </summary>
        public SpotFilterMode SpotFilter
        {
            get { return spotFilter; }
            set { spotFilter = value; }
        }

        /// <summary>
        /// Search order
        /// </summary>
        public BarCodeSearchOrder SearchOrder
        {
            get { return searchOrder; }
            set { searchOrder = value; }
        }

        /// <summary>
        /// Horizontal bar codes
        /// </summary>
        public bool HorizontalBarCodes
        {
            get { return horizontalBarCodes; }
            set { horizontalBarCodes = value; }
        }

        /// <summary>
        /// Vertical bar codes
        /// </summary>
        public bool VerticalBarCodes
        {
            get { return verticalBarCodes; }
            set { verticalBarCodes = value; }
        }

        /// <summary>
        /// Skewed bar codes
        /// </summary>
        public bool SkewedBarCodes
        {
            get { return skewedBarCodes; }
            set { skewedBarCodes = value; }
        }

        /// <summary>
        /// User defined width
        /// </summary>
        public double UserDefinedWidth
        {
            get { return userDefinedWidth; }
            set { userDefinedWidth = value; }
        }

        /// <summary>
        /// User defined height
        /// </summary>
        public double UserDefinedHeight
        {
            get { return userDefinedHeight; }
            set { userDefinedHeight = value; }
        }
    }
}
