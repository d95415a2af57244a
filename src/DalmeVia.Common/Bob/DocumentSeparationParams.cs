/*
 * Parameters for document separation; both constructors finish by calling Init, which sets Id and
 * Name.
 */
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Contains all configurable parameters of the document separation.
    /// </summary>
    public class DocumentSeparationParams : BobParams
    {
        public DocumentSeparationParams()
            : base()
        {
            this.Init();
        }

        public DocumentSeparationParams(string name, string id)
            : base(name, id)
        {
            this.Init();
        }

        /// <summary>
        /// Because Init runs after base(name, id), it replaces the Id and Name passed to the second
        /// constructor unless a subclass overrides Init.
        /// </summary>
        protected virtual void Init()
        {
            this.Id = typeof(DocumentSeparationFunction).FullName;
            this.Name = "DocumentSeparation";
        }
    }
}
