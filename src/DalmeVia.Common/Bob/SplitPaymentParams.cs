/*
 * Parameters for SplitPaymentFunction: the constructor sets Id to that type's full name, sets Name
 * and UserFieldName to "SplitPayment" and turns on UseScenarioDSE.
 */
using System;
using ProjectBaseIEE;
using System.Xml.Serialization;

namespace Bob
{
    [Serializable]
    public class SplitPaymentParams : DSEParams
    {
        public SplitPaymentParams()
        {
            this.Id = typeof(SplitPaymentFunction).FullName;
            this.Name = "SplitPayment";
            this.UseScenarioDSE = true;
            this.UserFieldName = "SplitPayment";
        }
    }
}
