/*
 * Holds the result of a Portuguese QR code as a string set whose fixed layout is the single ATCUD
 * component. The datapool constructor instead takes its components from the field's children, and
 * ToSerializationResult converts back.
 */
namespace Bob
{
    /// <summary>
    /// Results for Portuguese QR Codes
    /// </summary>
    public class BobPortugueseQRCodeResult : BobStringSetResult
    {
        public BobPortugueseQRCodeResult()
            : base(components)
        {
        }

        public BobPortugueseQRCodeResult(string name)
            : base(name, components)
        {
        }

        public BobPortugueseQRCodeResult(string name, BobResult baseResult, BobStringResult[] strings)
            :base(name, baseResult, strings)
        {}

        public BobPortugueseQRCodeResult(PortugueseQRCodeSerializationResult result)
            : base(result, components)
        {
        }

        public BobPortugueseQRCodeResult(DrabeTix.Data.Xml.IField datapoolfield)
            : base(datapoolfield, false)
        { 
        }

        public static string sATCUD = "PortugueseQRCodeATCUD";
        /// <summary>
        /// sATCUD is declared first because static initializers run in text order; reversed, this
        /// array would contain null.
        /// </summary>
        private static string[] components = { sATCUD };

        public override SerializationResult ToSerializationResult()
        {
            return new PortugueseQRCodeSerializationResult(this);
        }
    }
}
