/*
 * Records the insertion of a business document as an "InsertDocument" user action, described by
 * the inserted document model's name.
 */
using System;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data.Events
{
    public class InsertDocumentUserAction : UserAction
    {
        #region Constructors
        public InsertDocumentUserAction(DateTime time, BusinessDocument document) : base("InsertDocument", time)
        {
            Document = document;
        }
        #endregion

        #region Properties
        public override string Description
        {
            // The name is read each time Description is read, not stored at construction.
            get { return String.Format(Resources.InsertDocument0, SafeString(Document.Model.Name)); }
        }

        public BusinessDocument Document
        {
            get; private set;
        }
        #endregion

    }
}
