/*
 * Default partner parameters set the partner function's type name as Id and a UsedPages built from
 * 1, 0 and false.
 */
using ProjectBaseIEE;
using DalmeVia.Common;
using Bob;

namespace Bob
{
    public class PartnerParams : BobParams
    {
        public PartnerParams()
        {
            Id = typeof(PartnerFunction).FullName;
            Name = "Partner";

            UsedPages = new UsedPages(1, 0, false);
        }

        public PartnerParams(string name, string id)
            : base(name, id)
        { }
    }
}
