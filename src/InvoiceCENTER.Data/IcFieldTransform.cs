/*
 * A base class for field transforms whose virtual members do nothing, except Load, which only
 * stores the path. Subclasses override them to transform one field, a field with a table name, or
 * a node collection.
 */
using System.Collections.Specialized;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
    public class IcFieldTransform
    {
        /// <summary>
        /// Set by Load and readable by subclasses; nothing here opens the file.
        /// </summary>
        protected string TrnFilePath;

        private static readonly ITrace trace =
    TraceManager.GetTracer(
      typeof(IcFieldTransform));
        public virtual void Load(string pTrnFilePath)
        {
            TrnFilePath = pTrnFilePath;

        }
        public virtual void LoadXml(string xml)
        {

        }
        public virtual void Transform(Field inField, ListDictionary fldArg)
        {

        }
        public virtual void Transform(Field inField, ListDictionary fldArg, string TableName)
        {

        }
        public virtual void Transform(DataNodeCollection inFieldColl, ListDictionary fldArg)
        {

        }
    }
}
