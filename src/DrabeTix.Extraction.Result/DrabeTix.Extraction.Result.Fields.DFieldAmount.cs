/*
 * Splits an amount field into the currency, rawamount, major and minor subnodes, all read and
 * written as text through GetSubnode and SetSubnode. No arithmetic is done, so Major and Minor
 * stay strings exactly as stored, and nothing keeps them consistent with RawAmount.
 */
namespace DrabeTix.Extraction.Result
{
    public class DFieldAmount : DField
    {
        public string CurrencySymbol
        {
            get
            {
                return GetSubnode("currency");
            }

            set
            {
                SetSubnode("currency", value);
            }
        }

        public string RawAmount
        {
            get
            {
                return GetSubnode("rawamount");
            }

            set
            {
                SetSubnode("rawamount", value);
            }
        }

        public string Major
        {
            get
            {
                return GetSubnode("major");
            }

            set
            {
                SetSubnode("major", value);
            }
        }

        public string Minor
        {
            get
            {
                return GetSubnode("minor");
            }

            set
            {
                SetSubnode("minor", value);
            }
        }
    }
}
