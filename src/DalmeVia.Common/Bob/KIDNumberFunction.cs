namespace Bob
{
    using System;
    using System.Text.RegularExpressions;
    using System.Globalization;

    using DrabeTix.Diagnostics.Tracing;

    [Serializable]
    public class KIDNumberFunction : UserPlainFieldFunction
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the KIDNumberFunction class.
        /// </summary>
        public KIDNumberFunction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the KIDNumberFunction class.
        /// </summary>
        public KIDNumberFunction(string name, KIDNumberParams parameters)
            : base(name, parameters)
        {
		}

        public KIDNumberFunction(DalmeVia.Common.NormFieldManager nfm, 
                                 DalmeVia.Common.DataSourceField dataSourceField,
                                 DalmeVia.Common.AutomationProperties ap,
                                 DalmeVia.Common.CommonProperties cp,
                                 DalmeVia.Common.PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Null fails the is test too, so a missing or foreign parameter object becomes default
            // KIDNumberParams.
            if (!(BobFunctionParams is KIDNumberParams))
            {
                BobFunctionParams = new KIDNumberParams();
            }
        }

        #endregion Constructor

        #region HandleProperties

        /// <summary>
        /// DefineTypes implementation.
        /// </summary>
        protected override void DefineTypes()
        {
            this.Parameters = typeof(KIDNumberParams);
            this.ResultType = typeof(BobStringResult);
        }

        /// <summary>
        /// DefineUI implementation.
        /// </summary>
        protected override void DefineUI()
        {
            this.DisplayName = "KIDNumber";
        }

        #endregion HandleProperties

        #region NormalizeResult

        public override BobResult NormalizeResult(BobResult result,
                                                  DalmeVia.Common.BobFieldRuleTransform fieldNormalizer,
                                                  string   partnername,
                                                  out CultureInfo usedCultureInfo)
        {
            usedCultureInfo = null;

            // Only the first digit run is checked; no run yields empty, which every check rejects.
            string Cutout = CutOutKIDNumber(result.ToString());

            // Valid: the read text is replaced by the bare number. Invalid: a fresh result is
            // returned, dropping it.
            if (KIDNumberFunction.CheckKIDNumber(Cutout))
            {
                (result as BobStringResult).Value = Cutout;

                return result;
            }
            else
            {
                return new BobStringResult(this.Name);
            }
        }

        /// <summary>
        /// Checks for a KID number in a string and returns it.
        /// The first match is used.
        /// </summary>
        private static string CutOutKIDNumber(string kid)
        {
            // Takes 12-30 digits and an optional trailing minus, leaving off <, # and + markers.
            // The checks allow at most 25 characters, so longer runs never pass.
            Match m = Regex.Match(kid, ("[<#]?([0-9]{12,30}[-]?)[<+#]?"));

            // With one group the count is 2 even on no match, when the group value is empty.
            if (m.Groups.Count == 2)
            {
                return m.Groups[1].Value;
            }

            return string.Empty;
        }


        /// <summary>
        /// Passes if any of the three rules holds; later checks run only while earlier ones fail.
        /// </summary>
        public static bool CheckKIDNumber(string kid)
        {
            bool success = false;

            success = KIDNumberFunction.CheckModulo10_FI(kid);

            if (!success)
            {
                success = KIDNumberFunction.CheckModulo10_NO_SE(kid);
            }

            if (!success)
            {
                success = KIDNumberFunction.CheckModulo11_NO_SE(kid);
            }

            return success;
        }

        private static bool CheckModulo10_NO_SE(string kid)
        {
            // Although BgMax will regularly give the sender defined KID Numbers, it is needed to check that they are valid
            // Test line: 2 98642 13120015 516000006 32 010714 0019185
            // Reg ex for checking just number-blocks followed by a minus, and blocks larger than 4
            // This is done in order not to mistake amounts and other numbers with kid numbers
            if (!Regex.IsMatch(kid, "^((\\d{5,25})|(\\d{5,24}\\-))$"))
            {
                return false;
            }

            return kid.EndsWith(KIDNumberFunction.Modulo10_NO_SE(kid));
        }

        private static bool CheckModulo11_NO_SE(string kid)
        {
            // Although BgMax will regularly give the sender defined KID Numbers, it is needed to check that they are valid
            // Test line: 2 98642 13120015 516000006 32 010714 0019185
            // Reg ex for checking just number-blocks followed by a minus, and blocks larger than 4
            // This is done in order not to mistake amounts and other numbers with kid numbers
            if (!Regex.IsMatch(kid, "^((\\d{5,25})|(\\d{5,24}\\-))$"))
            {
                return false;
            }

            return kid.EndsWith(KIDNumberFunction.Modulo11_NO_SE(kid));
        }

        private static bool CheckModulo10_FI(string kid)
        {
            // Reg ex for checking just number-blocks followed by a minus, and blocks larger than 4
            // This is done in order not to mistake amounts and other numbers with kid numbers
            if (!Regex.IsMatch(kid, "^((\\d{5,20})|(\\d{5,20}\\-))$"))
            {
                return false;
            }

            return kid.EndsWith(KIDNumberFunction.Modulo10_FI(kid));
        }

        /// <summary>
        /// Pads to 25 with leading zeros, which add nothing but align the 1,2 weights to the right
        /// end, so the digit before the check digit is doubled.
        /// </summary>
        private static string Modulo10_NO_SE(string num)
        {
            // PaymentId < 25 digits as String
            string PaymentId = num.PadLeft(25, '0');

            // Variables for the control algorithm
            // Calculation factor
            int iSum = 0;
            // Arrays for data and multiplication
            int[] iMultipliers = {1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2};
            // Special Modulus10 sum
            int[] iMod10ProduktSum = {0, 2, 4, 6, 8, 1, 3, 5, 7, 9};

            // For-loop to execute the control algorithm
            for (int iEach = 0; iEach < 24; iEach++)
            {
                // Indices 0-23 only; index 24 holds the check digit or minus and is never parsed.
                int iMult = iMultipliers[iEach];
                // Convert single Character to Integer
                int iSingle = Int32.Parse(PaymentId[iEach].ToString());
                if (iMult == 1)
                {
                    iSum += iSingle;
                }
                else
                {
                    // Digit sum of twice the digit: 7 gives 14, so 5.
                    int iAdd = iMod10ProduktSum[iSingle];
                    iSum += iAdd;
                }
            }

            // Gap up to the next ten, 0-9. Example: 1234 gives 1+4+3+8=16, check 4, so 12344
            // passes.
            return ((((iSum + 9) / 10) * 10) - iSum).ToString();
        }

        /// <summary>
        /// Modulo10 control algorithm. Returns the control digit.
        /// Finland 
        /// </summary>
        /// <param name="num">Payment reference (without control digit)</param>
        /// <returns>Control digits as String</returns>
        private static string Modulo10_FI(string num)
        {
            // PaymentId < 20 digits as String Left filled with '0'
            string PaymentId = num.PadLeft(20, '0');

            // Variables for the control algorithm
            // Calculation factor
            int iSum = 0;
            // Arrays for data and multiplication
            int[] iMultipliers = { 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1 };

            // For-loop to execute the control algorithm
            for (int iEach = 0; iEach < 19; iEach++)
            {
                // Padded to 20; weights run 7,3,1 leftward from index 18, and index 19, the check
                // position, is skipped.
                int iMult = iMultipliers[iEach];
                int iSingle = Int32.Parse(PaymentId[iEach].ToString());
                iSum += iMult * iSingle;
            }
            // Example: 1234 gives 7+2+9+28=46, check 4, so 12344 passes.
            return  ((((iSum + 9) / 10) * 10) - iSum).ToString();
        }
        #region Private Class Methods

        private static string Modulo11_NO_SE(string num)
        {
            // PaymentId < 25 digits as String
            string PaymentId = num.PadLeft(25, '0');

            // Variables for the control algorithm
            // Calculation factor
            int iSum = 0;
            // Control Digits as String
            string CtrlStr = "";
            // Arrays for data and multiplication
            int[] iMultipliers = {7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2, 7, 6, 5, 4, 3, 2};
            int iMod;
            // For-loop to execute the control algorithm
            for (int iEach = 0; iEach < 24; iEach++)
            {
                // Weights run 2 to 7 leftward from index 23, repeating.
                int iMult = iMultipliers[iEach];
                // Convert single Character to Integer
                int iSingle = Int32.Parse(PaymentId[iEach].ToString());
                iSum = iSum + (iMult * iSingle);
            }
            // Gap up to the next multiple of 11, 0-10; 10 has no digit and becomes a minus.
            // Example: 1234 gives 5+8+9+8=30, check 3, so 12343 passes.
            iMod = ((iSum + 10) / 11) * 11 - iSum;
            if (iMod == 10)
            {
                CtrlStr = "-";
            }
            else
            {
                CtrlStr = (iMod % 10).ToString();
            }

            return   CtrlStr;          
        }
        #endregion Private Class Methods
    }

    #endregion NormalizeResult
}
