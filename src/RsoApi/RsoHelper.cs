using System;
using System.IO;
using System.Text;
using System.Reflection;
using RecoStar;

namespace RsoApi
{
    /// <summary>
    /// This class offers static helper methods. 
    /// </summary>
    public static class RsoHelper
    {
        /// <summary>
        /// The RecoStar project string
        /// </summary>
        public const string RecoStarProjectString = "<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>";

        /// <summary>
        /// Appends the English companion of Thai or Vietnamese. The Contains check keeps repeated
        /// calls from appending it twice. Country must not be null.
        /// </summary>
        public static void CheckCountry(RsoFieldDescription fieldDescription)
        {
            if (fieldDescription.Country.Contains("THAILAND") && !fieldDescription.Country.Contains( "THAILAND_ENGLISH"))
            {
                fieldDescription.Country += ";THAILAND_ENGLISH";
            }
            if (fieldDescription.Country.Contains("VIETNAM") && !fieldDescription.Country.Contains("VIETNAM_ENGLISH"))
            {
                fieldDescription.Country += ";VIETNAM_ENGLISH";
            }
        }

        /// <summary>
        /// This methods converts the character set string from DrabeTix (with brackets) 
        /// to a RecoStar mask string (with double backslashs and escaped brackets).
        /// </summary>
        /// <param name="characterSet">character set with brackets.</param>
        /// <returns>mask string</returns>
        public static string GetRecoStarCharacterSet(string characterSet)
        {
            // All leading '[' and trailing ']' are trimmed, then backslash, ']' and '-' are
            // escaped. For example "[a-z]" becomes "a-z", then "a\-z", then "[a\-z]".
            string charSetWithoutBrackets = characterSet.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
            //escape the mask-string
            string escaped = charSetWithoutBrackets.Replace(@"\", @"\\").Replace(@"]", @"\]").Replace(@"-", @"\-");

            string maskString = string.Format("[{0}]", escaped);
            return maskString;
        }

        /// <summary>
        /// This method checks if the languages is an East-Asian language.
        /// </summary>
        public static bool ContainsEastAsianLanguage(string country)
        {
            // This is a substring match on the country list, so entries like "JAPAN;THAILAND" also
            // count.
            return country.Contains( "CHINA_SIMPLIFIED" ) || country.Contains( "CHINA_TRADITIONAL" ) || country.Contains( "CHINA_TRADITIONAL_HK" ) || country.Contains( "JAPAN" )|| country.Contains( "KOREA" );
        }

        /// <summary>
        /// This method checks whether the rso font is Hand Print and the syntax is numerical. 
        /// </summary>
        /// <param name="font">rso font</param>
        /// <param name="syntax">rso syntax</param>
        /// <returns>true, if syntax is numerical AND font is HandPrint; otherwise false.</returns>
        public static bool IsNumericalHandprint(TextFont font, TextSyntax syntax)
        {
            // Amount is treated as numerical in the same way as Numerical.
            bool isNumericalSyntax = (syntax == TextSyntax.Numerical || syntax == TextSyntax.Amount);
            if (isNumericalSyntax && font == TextFont.Handprint)
                return true;

            return false;
        }

        /// <summary>
        /// This methods prepares and depends on the FullPage and Icr operators the zone.
        /// </summary>
        /// <param name="fieldDescription">rso field description (contains the zone in 1/100 mm)</param>
        /// <param name="pzone">recostar parameter of the field</param>
        public static void SetRecoStarFieldZone(RsoFieldDescription fieldDescription, RecoStar.Parameter.PZone pzone)
        {
            //Change of Units - we always work in mm, so recostar has to accept our input in mm.
            pzone.Unit = RecoStar.Parameter.PZone.EUnit.eMM;

            //RSO fills the Zone with values in the unit hundreds of mm e.g. 5678 = 56.78mm
            //RSO fills the Zone class with left, top, width height
            pzone.Left = RsoHelper.GetHundredthMM(fieldDescription.Zone.Left);
            pzone.Top = RsoHelper.GetHundredthMM(fieldDescription.Zone.Top);
            pzone.Width = RsoHelper.GetHundredthMM(fieldDescription.Zone.Width);
            pzone.Height = RsoHelper.GetHundredthMM(fieldDescription.Zone.Height);
        }

        /// <summary>
        /// This methods converts the etext processing mode into a recostar processing mode.
        /// </summary>
        /// <param name="etextMode">processing mode</param>
        /// <returns>recostar processing mode</returns>
        public static RecoStar.Parameter.Recognition.FullPageField.EProcessingMode GetRecoStarProcessingMode(ETextProcessingMode etextMode)
        {
            // eVote is the result for any mode the switch does not list.
            RecoStar.Parameter.Recognition.FullPageField.EProcessingMode processingMode =
                    RecoStar.Parameter.Recognition.FullPageField.EProcessingMode.eVote;

            switch (etextMode)
            {
                case ETextProcessingMode.ETextOnly:
                    processingMode =
                        RecoStar.Parameter.Recognition.FullPageField.EProcessingMode.eETextOnly;
                    break;
                case ETextProcessingMode.OcrOnly:
                    processingMode =
                        RecoStar.Parameter.Recognition.FullPageField.EProcessingMode.eOCROnly;
                    break;
                case ETextProcessingMode.Vote:
                    processingMode =
                        RecoStar.Parameter.Recognition.FullPageField.EProcessingMode.eVote;
                    break;
                case ETextProcessingMode.ETextOrOcr:
                    processingMode =
                        RecoStar.Parameter.Recognition.FullPageField.EProcessingMode.eETextOCR;
                    break;
            }
            return processingMode;
        }

        /// <summary>
        /// This methods is used to check whether the etext value is used or not.
        /// </summary>
        /// <param name="description">field description</param>
        /// <returns>true if the etext value is used.</returns>
        public static bool ETextLeads(RsoFieldDescription description)
        {
            //check if the field description is a well readging in the first place
            if (description is RsoReadFieldDescription)
            {
                RsoReadFieldDescription readDescription = (RsoReadFieldDescription)description;
                if (readDescription.ETextMode == ETextProcessingMode.ETextOnly || readDescription.ETextMode == ETextProcessingMode.ETextOrOcr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method returns the number of lines for the icr operator.
        /// </summary>
        public static RecoStar.Parameter.Recognition.IcrField.ENumberOfLines GetIcrFieldNumberOfLines(RsoTextFieldDescription description)
        {
            RecoStar.Parameter.Recognition.IcrField.ENumberOfLines numLines =
                RecoStar.Parameter.Recognition.IcrField.ENumberOfLines.eLLS1;

            switch (description.LineSegmMode)
            {
                case LineSegmentationMode.FixedNumberOfLines:
                    // A positive count is cast straight to the enum value. Zero or a negative
                    // count falls back to eSegmentAndSkipFirst.
                    if (description.NumberOfLines > 0)
                    {
                        numLines = (RecoStar.Parameter.Recognition.IcrField.ENumberOfLines)description.NumberOfLines;
                    }
                    else
                    {
                        numLines = RecoStar.Parameter.Recognition.IcrField.ENumberOfLines.eSegmentAndSkipFirst;
                    }
                    break;
                case LineSegmentationMode.TextLines:
                    numLines = RecoStar.Parameter.Recognition.IcrField.ENumberOfLines.eLLSHP;
                    break;
                case LineSegmentationMode.TextLineSegments:
                    numLines = RecoStar.Parameter.Recognition.IcrField.ENumberOfLines.eLLS1;
                    break;
            }
            return numLines;
        }

        /// <summary>
        /// This method returns the number of lines for the full page operator.
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public static RecoStar.Parameter.Recognition.FullPageField.ENumberOfLines GetFullPageFieldNumberOfLines(RsoTextFieldDescription description)
        {
            // Every mode except TextLines maps to eLLS1, including FixedNumberOfLines.
            if (description.LineSegmMode != LineSegmentationMode.TextLines)
            {
                return RecoStar.Parameter.Recognition.FullPageField.ENumberOfLines.eLLS1;
            }
            else
            {
                return RecoStar.Parameter.Recognition.FullPageField.ENumberOfLines.eLLSHP;
            }
        }

        /// <summary>
        /// This method returns a pass-through string for the desired line images mode.
        /// </summary>
        /// <param name="lineImagesMode"></param>
        /// <returns></returns>
        public static string GetPassThroughString(LineImagesProduceMode lineImagesMode)
        {
            // Off, and any unlisted mode, yields an empty string.
            string s = "";
            switch (lineImagesMode)
            {
                case (LineImagesProduceMode.Only):
                    s = RsoReadFieldDescription.OnlyLineSegmentationPassthroughString;
                    break;
                case (LineImagesProduceMode.On): 
                    s = RsoReadFieldDescription.ProduceLineImagesPassthroughString;
                    break;
                case (LineImagesProduceMode.Receive): 
                    s = RsoReadFieldDescription.ReceiveLineImagesPassthroughString;
                    break;
            }
            return s;
        }


        /// <summary>
        /// This method converts the confidence value
        /// </summary>
        /// <param name="conf">confidence between 0 and 100</param>
        /// <returns>confidence between 0 and 255</returns>
        public static int GetRecoStarConfidence(int conf)
        {
            // Maps 0..100 onto 0..255. For example, 50 gives 127.5, which Math.Round rounds half
            // to even, giving 128.
            double x = (double)conf;
            x *= 2.55;
            return (int)Math.Round(x);
        }

        /// <summary>
        /// This methods gets a mm-value and returns it in hundredths of mm.
        /// </summary>
        /// <param name="mm">value in mm</param>
        /// <returns>value in 1/100 mm</returns>
        public static int GetHundredthMM(double mm)
        {
            // For example, 56.784 mm gives 5678.4, which rounds to 5678. Values beyond int range
            // overflow in the cast.
            double x = mm;
            x *= 100;
            return (int)Math.Round(x);
        }

        /// <summary>
        /// Get the path of the current assembly.
        /// </summary>
        public static string GetAssemblyDir()
        {
            string path = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
            return path;
        }

        /// <summary>
        /// Convert a UTF-8 string whose UTF characters has been erroneously truncated to char and placed in a .NET string.
        /// </summary>
        /// <param name="barCodeText">The erroneous string</param>
        public static string ToUtf8String(string barCodeText)
        {
            // Each char is cut to its low byte, so the string is treated as raw UTF-8 bytes.
            byte[] bytes = new byte[barCodeText.Length];
            for (int i = 0; i < barCodeText.Length; i++)
            {
                bytes[i] = (byte)barCodeText[i];
            }
            // throwOnInvalidBytes is true, so an invalid sequence throws, and the input is
            // returned unchanged.
            Encoding encoding = new UTF8Encoding(false, true);
            try
            {
                return encoding.GetString(bytes);
            }
            catch(DecoderFallbackException)
            {
                return barCodeText;
            }
            catch(Exception)
            {
                return barCodeText;
            }
        }
    }
}
