/*
 * DSE parameters preset for down payments: after the DSEParams defaults run, they switch to the
 * scenario engine and name the DownPayment operator.
 */
using System;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class DownPaymentParams : DSEParams
    {
        public DownPaymentParams()
        {
            this.Id = typeof(DownPaymentFunction).FullName;
            this.Name = "DownPayment";

            //DownPayment (default)
            this.UseScenarioDSE = true;
            this.UserFieldName = "DownPayment";
        }

    }
}
