/*
 * Runs a list of input items one after another through a sitemap provider while reporting
 * progress. After each item it raises SingleRunFinished with the item's result document and
 * whether it failed, then refreshes that item's list entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.SnapMatch.Design;

namespace DrabeTix.Modules.SnapMatch.Design
{
    class ProcessInputItemsAction : ProgressAction
    {
        private List<InputListViewItem> items;
        private SitemapProvider provider;
        public EventHandler<RunEventArgs> SingleRunFinished;

        /// <summary>
        /// The arguments are built only when a handler is attached. The result document goes under
        /// key "1", and a null datapool yields an empty table.
        /// </summary>
        protected virtual void OnSingleRunFinished(DataPool datapool, bool containsError)
        {
            if (SingleRunFinished == null)
                return;

            Hashtable documents = new Hashtable();
            if (datapool != null)
                documents.Add("1", datapool.XmlDocument);
            RunEventArgs eventArgs = new RunEventArgs(documents, containsError);
            SingleRunFinished(this, eventArgs);
        }

        public ProcessInputItemsAction(List<InputListViewItem> items, SitemapProvider provider,
                                       IProgressDialog progressDialog)
            : base(progressDialog)
        {
            if (this.ProgressDialog != null)
                this.ProgressDialog.Caption = "Sitemap in progress";
            this.items = items;
            this.provider = provider;
        }

        public List<InputListViewItem> Items
        {
            get { return items; }
        }

        public override void Start()
        {
            // The 1-based counter reports 1 of 3, 2 of 3 and 3 of 3 for three items.
            int i = 1;
            foreach (InputListViewItem item in items)
            {
                // Stopped is checked before each item, so the current item finishes and the
                // remaining ones are skipped without raising events.
                if (Stopped)
                    return;

                SetImageSource(item.InputItem.GetImageSource(), i++, items.Count);
                provider.Provide(item.InputItem);
                OnSingleRunFinished(item.InputItem.OutputItem.Result, item.InputItem.OutputItem.Exception != null);
                item.RefreshItem();
            }
        }
    }
}
