/*
 * Records a change of a document's type as a user action named "ChangeDocumentType". It keeps the
 * previous and the new type descriptors and builds its description from their captions through a
 * localized format string.
 */
using System;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data.Events
{
    public class ChangeDocumentTypeUserAction : UserAction
    {
        private readonly DocumentTypeDescriptor newType;

        #region Constructors
        public ChangeDocumentTypeUserAction(DateTime time, DocumentTypeDescriptor previousType, DocumentTypeDescriptor newType) : base("ChangeDocumentType", time)
        {
            PreviousType = previousType;
            this.newType = newType;
        }
        #endregion

        #region Properties
        public override string Description
        {
            // Both captions pass through the inherited SafeString before becoming format arguments
            // 0 and 1. They are read on every access, so the text reflects the current captions.
            get { return String.Format(Resources.ChangeDocumentType0To1, SafeString(PreviousType.Caption), SafeString(NewType.Caption)); }
        }

        public DocumentTypeDescriptor PreviousType { get; private set; }

        public DocumentTypeDescriptor NewType
        {
            get { return newType; }
        }
        #endregion
    }
}
