/*
 * Runs a project's operator over one page of an image file and returns the result as a work item
 * or XML, or writes that XML to a file. The Run overloads that take a page build a fresh work
 * carrier from the project data and pass it to Work. Work empties the shared results node, adds
 * the image's work item under it and has the carrier run it. The carrier is then disposed in a
 * finally block. The results node is created once in the constructor, reused by every run and
 * released by Dispose. Overloads without a page number use page 1.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DrabeTix.IdsKernel {
    public class Processor: IDisposable {
        private IProject project;
        /// <summary>
        /// Parent node that Work reuses for every run. Dispose sets it to null, so Work would fail
        /// after Dispose.
        /// </summary>
        private SafeItem<INode> results;

        public Processor(IProject project) {
            this.project = null;
            this.results = new SafeItem<INode>(ApplicationManager.Application, "Node");
            this.project = project;
        }
        
        private void ReleaseResults() {
            SafeItem<INode> resultsItem = this.results;
            if ((object)resultsItem != null) {
                ((IDisposable)resultsItem).Dispose();
            }
            // Clearing the field makes a second Dispose skip the release.
            this.results = (SafeItem<INode>)null;
        }
        
        public IWorkItem Run(string imageFile) {
            return this.Run(imageFile, 1);
        }
        
        public IWorkItem Run(string imageFile, int pageNo) {
            SafeItem<IWorkCarrier> safeItem = (SafeItem<IWorkCarrier>)null;
            try {
                safeItem = new SafeItem<IWorkCarrier>(this.CreateWorkCarrier((IOperator)this.project.Data));
                // The returned work item outlives the carrier, which the finally block disposes.
                // Callers in this class wrap that item in SafeItem and dispose it themselves.
                return this.Work(safeItem.Item, (IOperator)this.project.Data, imageFile, pageNo);
            } finally {
                if ((object)safeItem != null) {
                    ((IDisposable)safeItem).Dispose();
                }
            }
        }
        
        public void Run(string imageFile, string resultFile) {
            this.Run(imageFile, resultFile, 1);
        }
        
        public void Run(string imageFile, string resultFile, int pageNo) {
            SafeItem<IWorkCarrier> safeItem1 = (SafeItem<IWorkCarrier>)null;
            try {
                safeItem1 = new SafeItem<IWorkCarrier>(this.CreateWorkCarrier((IOperator)this.project.Data));
                SafeItem<IWorkItem> workItem = (SafeItem<IWorkItem>)null;
                try {
                    // The inner finally runs first, so the work item is disposed before the
                    // carrier that produced it.
                    workItem = new SafeItem<IWorkItem>(this.Work(safeItem1.Item, (IOperator)this.project.Data, imageFile, pageNo));
                    this.Save(workItem.Item, resultFile);
                } finally {
                    if ((object)workItem != null) {
                        ((IDisposable)workItem).Dispose();
                    }
                }
            } finally {
                if ((object)safeItem1 != null) {
                    ((IDisposable)safeItem1).Dispose();
                }
            }
        }
        
        /// <summary>
        /// The work item behind this XML is disposed before this returns.
        /// </summary>
        public XmlDocument RunXml(string imageFile, int pageNo) {
            SafeItem<IWorkItem> workItem = (SafeItem<IWorkItem>)null;
            try {
                workItem = new SafeItem<IWorkItem>(this.Run(imageFile, pageNo));
                // ToXml runs before the finally disposes the work item, so the XML is built while
                // the item is still alive.
                return workItem.Item.ToXml();
            } finally {
                if ((object)workItem != null) {
                    ((IDisposable)workItem).Dispose();
                }
            }
        }
        
        public XmlDocument RunXml(string imageFile) {
            return this.RunXml(imageFile, 1);
        }
        
        public IWorkCarrier CreateWorkCarrier(IOperator projectOperator) {
            IWorkCarrier workCarrier = (IWorkCarrier)ApplicationManager.Application.FactoryDatabase.Create("WorkCarrier");
            // The carrier checks the operator's requirements before it is initialised.
            workCarrier.checkRequirement(projectOperator);
            workCarrier.init();
            return workCarrier;
        }
        
        public IWorkItem Work(IWorkCarrier workCarrier, IOperator projectOperator, string imageFile, int pageNo) {
            // Emptying the node drops the previous run's item, so the results node holds only this
            // run's image item, added before the carrier runs it.
            this.results.Item.Children.DClear();
            IWorkItem itemToRun = this.CreateImageWorkItem(projectOperator, imageFile, pageNo);
            this.results.Item.Children.Add((IItem)itemToRun);
            return workCarrier.runWorkItem(itemToRun, this.results.Item);
        }
        
        public IWorkItem CreateImageWorkItem(IOperator projectOperator, string imageToRun) {
            return this.CreateImageWorkItem(projectOperator, imageToRun, 1);
        }
        
        public IWorkItem CreateImageWorkItem(IOperator projectOperator, string imageToRun, int pageNo) {
            SafeItem<INode> safeItem = (SafeItem<INode>)null;
            try {
                safeItem = new SafeItem<INode>(ApplicationManager.Application, "Node");
                // The selector fills a temporary node with work items for the given image and
                // page.
                this.project.Data.Selector.createWorkItems((INode)safeItem.Item, imageToRun, pageNo);
                System.Collections.IEnumerator enumerator = safeItem.Item.Children.GetEnumerator();
                IWorkItem workItem = (IWorkItem)null;
                try {
                    // Only the first child is used; if the selector produced no children, null is
                    // returned. The child is detached from the temporary node, which the outer
                    // finally disposes.
                    if (enumerator.MoveNext()) {
                        IWorkItem child = (IWorkItem)enumerator.Current;
                        workItem = child;
                        safeItem.Item.Children.Remove((IItem)child);
                    }
                } finally {
                    // A non-generic IEnumerator need not implement IDisposable, hence the type
                    // check before disposing.
                    IDisposable disposableEnumerator = (object)enumerator as IDisposable;
                    if (disposableEnumerator != null) {
                        disposableEnumerator.Dispose();
                    }
                }
                return workItem;
            } finally {
                if ((object)safeItem != null) {
                    ((IDisposable)safeItem).Dispose();
                }
            }
        }
        
        public XmlDocument SaveToXml(IWorkItem result) {
            return result.ToXml();
        }
        
        public void Save(IWorkItem result, string resultFile) {
            // XmlDocument.Save creates the file at this path or overwrites an existing one.
            result.ToXml().Save(resultFile);
        }
        
        /// <summary>
        /// With disposing false nothing is released, because the only resource held is the managed
        /// SafeItem.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                this.ReleaseResults();
            }
        }
        
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
}
