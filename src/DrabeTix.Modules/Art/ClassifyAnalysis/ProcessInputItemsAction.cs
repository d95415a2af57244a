/*
 * Runs a sitemap provider over a list of input items one at a time behind a progress dialog, and
 * reports each result to a SingleRunFinished subscriber.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    internal class ProcessInputItemsAction : ProgressAction
    {
        List<InputListViewItem> items;
        SitemapProvider provider;
        ITrace tr;

        public EventHandler<RunEventArgs> SingleRunFinished;

        public ProcessInputItemsAction(List<InputListViewItem> items, SitemapProvider provider, IProgressDialog progressDialog)
            : base(progressDialog)
        {
            if (this.ProgressDialog != null)
            {
                this.ProgressDialog.Caption = "Performing OCR";
            }
            this.items = items;
            this.provider = provider;
            this.tr = TraceManager.GetTracer(this.GetType());
        }

        public override void Start()
        {
            int count = 1;
            foreach (InputListViewItem item in this.items)
            {
                // Checked before each item, so a stop takes effect between items, not during one.
                if (Stopped)
                    return;

                // count is 1-based, so the first of five items is reported as 1 of 5.
                SetImageSource(item.InputItem.GetImageSource(), count++, items.Count);

                this.provider.Provide(item.InputItem);

                this.OnSingleRunFinished(item.InputItem.OutputItem.Result, item.InputItem.OutputItem.Exception != null);
                item.RefreshItem();
            }
        }

        protected virtual void OnSingleRunFinished(DataPool datapool, bool containsError)
        {
            if (this.SingleRunFinished == null)
                return;

            // The table has one entry under key "1" holding the result's XmlDocument, and it is
            // empty when the run produced no data pool; containsError is true when the output item
            // carries an exception.
            Hashtable xmlDocuments = new Hashtable();
            if (datapool != null)
                xmlDocuments.Add("1", datapool.XmlDocument);

            RunEventArgs rargs = new RunEventArgs(xmlDocuments, containsError);
            SingleRunFinished(this, rargs);
        }
    }
}
