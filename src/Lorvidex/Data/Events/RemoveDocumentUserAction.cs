/*
 * Records that the user removed a business document, as a UserAction named "RemoveDocument" whose
 * description comes from a resource format string.
 */
using DrabeTix.Data.Xml;


namespace Lorvidex.Data.Events
{
    public class RemoveDocumentUserAction : UserAction
    {
        public RemoveDocumentUserAction(System.DateTime time, Lorvidex.Data.BusinessDocument document)
            : base("RemoveDocument", time)
        {
            this.Document = document;
        }

        public override string Description
        {
            get
            {
                // The model is cast to DataNode for its name, which SafeString turns from null
                // into an empty string; a model that is not a DataNode throws
                // InvalidCastException.
                return string.Format(Lorvidex.Data.Properties.Resources.RemoveDocument0, SafeString(((DataNode)this.Document.Model).Name));
            }
        }

        public Lorvidex.Data.BusinessDocument Document { get; }
    }
}
