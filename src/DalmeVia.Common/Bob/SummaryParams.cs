/*
 * Parameters for the content summary function, fixing its Id, display name and learning disabled.
 */
using DalmeVia.Common;

namespace Bob
{
    [System.Serializable]
    public class SummaryParams : BobParams
    {
        public SummaryParams()
        {
            this.Id = typeof(SummaryFunction).FullName;
            this.Name = "Content Summary";
            this.Learning = false;
        }
    }
}
