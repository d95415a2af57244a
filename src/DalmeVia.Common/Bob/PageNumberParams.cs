using DalmeVia.Common;
using System;

namespace Bob
{
    [Serializable]
    public class PageNumberParams : BobParams
    {
        /// <summary>
        /// This setting is only stored here.
        /// </summary>
        public bool Barcode2dEngine { get; set; }

        /// <summary>
        /// Creates a instance of PageNumberParams.
        /// </summary>
        public PageNumberParams() {
            Id = typeof(PageNumberFunction).FullName;
            Name = "PageNumber";
            // Learning is turned off in both constructors, so page numbers are never trained.
            Learning = false;
        }

        /// <summary>
        /// Constructs an instance of PageNumberParams.
        /// </summary>
        /// <param name="name">Custom function name.</param>
        /// <param name="id">Usually the type name of the related runtime function.</param>
        public PageNumberParams(string name, string id)
            : base(name, id) {
            Learning = false;
        }
    }
}
