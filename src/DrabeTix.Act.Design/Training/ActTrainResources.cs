/*
 * Keeps the ordered list of training resources for the training view, with the index of the active
 * entry, and navigates, sorts, trims and auto-trains that list. Navigation, sorting and changes
 * through ActiveResource raise RefreshTraining so listeners can redraw. AutoTrain trains annotated
 * documents through the engine, keeps the rest for manual work and then tells the engine to finish
 * training. Training_DataChanged keeps sample entries in step with engine data changes. A set of
 * origin file names of trained-then-deleted documents is kept beside the list. SourceInformation
 * keeps a loaded orientation next to an editable one.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;
using System.Globalization;
using DrabeTix.Data.Xml;

namespace DrabeTix.Act.Design.Training
{
    public class ActTrainResources
    {
        static readonly ITrace trace = TraceManager.GetTracer(typeof(ActTrainResources));
        /// <summary>
        /// Index into IActTrainResources; reads go through ActiveExistingDocument, which clamps it
        /// after removals.
        /// </summary>
        int activeResource = 0;
        bool showDocumentPending;
        ActEngine engine;
        
        public ActEngine Engine
        {
            get { return engine; }
        }

        public void Clear()
        {
            // Resets both the resource list and the record of trained-deleted origin file names;
            // activeResource is left as is.
            IActTrainResources.Clear();
            trainedDeletedOriginFileNames.Clear();
        }

        List<IActTrainResource> IActTrainResources = new List<IActTrainResource>();
        /// <summary>
        /// Used as a set of names: only the keys matter and every value is 0.
        /// </summary>
        Dictionary<string, int> trainedDeletedOriginFileNames = new Dictionary<string, int>();

        public ActTrainResources(ActEngine engine)
        {
            this.engine = engine;
        }

        public void RemoveActiveResource()
        {
            IActTrainResources.RemoveAt(activeResource);
        }

        public int ActiveResource
        {
            get { return activeResource; }
            // Out-of-range values and the current value are ignored, so RefreshTraining fires only
            // on a real change; with 3 entries, setting 5 does nothing.
            set
            {
                if(activeResource != value && value >=0 && value < IActTrainResources.Count)
                {
                    activeResource = value;
                    OnRefreshTraining();
                }
            }
        }

        public void Add(IActTrainResource trainResource)
        {
            IActTrainResources.Add(trainResource);
        }

        internal void SetActiveResource(ActSampleResource actSampleResource)
        {
            IActTrainResources[activeResource] = actSampleResource;
        }

        /// <summary>
        /// Returns the number of resources that went through training here and drops them from the
        /// list. A document resource is trained when its annotations hold AutoTrain "true"; its
        /// ClassName annotation becomes DisplayClass. An ActException keeps the resource for later
        /// and does not count it; a MessageBoxException is swallowed and the resource still counts.
        /// Non-document resources and documents without the annotation are kept.
        /// </summary>
        internal int AutoTrain()
        {
            List<IActTrainResource> stillToTrainResources = new List<IActTrainResource>();
            int t = 0;
            int notTrained = 0;


            for (t = 0;t < IActTrainResources.Count; t++)
            {
                IActTrainResource r = IActTrainResources[t];
                if (r is ActTrainDocumentResource)
                {
                    Document doc = (r as ActTrainDocumentResource).Value;
                    // A document resource whose Value is null is neither trained nor kept, so it
                    // drops out of the list.
                    if (doc != null)
                    {
                        bool autoTrain = false;
                        string className = "";
                        foreach (Annotation a in doc.Annotations)
                        {
                            if (a.Key == "AutoTrain" && a.Value == "true") autoTrain = true;
                            if (a.Key == "ClassName") className = a.Value;
                        }

                        if (autoTrain)
                        {
                            trace.WriteFine(string.Format(CultureInfo.InvariantCulture, "Inserting document {0} of {1}", t + 1, IActTrainResources.Count));
                            r.DisplayClass = className;
                            try
                            {
                                r.Train();
                            }
                            catch (MessageBoxException)
                            {
                            }
                            catch (ActException ex)
                            {
                                trace.WriteError(string.Format("Cannot train document for {0}",ex.Message), ex);
                                stillToTrainResources.Add(r);
                                continue;
                            }
                            notTrained++;
                        }
                        else
                        {
                            stillToTrainResources.Add(r);
                        }
                    } 
                }
                else
                {
                    stillToTrainResources.Add(r);
                }
            }
            // FinishTraining runs only when at least one entry left the list.
            if (stillToTrainResources.Count < IActTrainResources.Count)
            {
                Engine.FinishTraining();
            }
            IActTrainResources = stillToTrainResources;
            // The classifier is initialised only when nothing is left to train and something was
            // counted here.
            if (stillToTrainResources.Count==0 && notTrained > 0)
            {
                engine.InitializeClassifier();
            }
            return notTrained;
        }

        public virtual void SetResources(List<IActTrainResource> IActTrainResources)
        {
            this.IActTrainResources = IActTrainResources;
            activeResource = 0;
        }

        public virtual int DocumentCount
        {
            get { return IActTrainResources.Count; }
        }

        /// <summary>
        /// Counts document resources only, while DocumentCount also counts samples and other
        /// resource kinds.
        /// </summary>
        public virtual int DocumentToTrainCount
        {
            get 
            {
                int count = 0;
                foreach (IActTrainResource r in IActTrainResources)
                {
                    if (r is ActTrainDocumentResource) count++;
                }
                return count;
            }
        }

        public virtual IActTrainResource ActiveExistingDocument()
        {
            if (IActTrainResources.Count == 0)
            {
                return null;
            }
            // Clamps the index after removals, e.g. 5 entries shrinking to 3 with index 4 gives
            // index 2.
            if (activeResource >= IActTrainResources.Count)
            {
                activeResource = IActTrainResources.Count - 1;
            }
            return IActTrainResources[activeResource];
        }

        /// <summary>
        /// Next and Previous wrap around: Next on the last entry goes to 0, Previous on 0 goes to
        /// the last. On an empty list Previous and Last leave the index at -1. RefreshTraining
        /// fires only when the index changed.
        /// </summary>
        public virtual void MoveSelectedDocument(Move move)
        {
            int currentActiveResource = activeResource;
            switch (move)
            {
                case Move.First:
                    activeResource = 0;
                    break;
                case Move.Next:
                    if (activeResource + 1 < IActTrainResources.Count)
                    {
                        activeResource++;
                    }
                    else
                    {
                        activeResource = 0;
                    }
                    break;
                case Move.Previous:
                    if (activeResource > 0)
                    {
                        activeResource--;
                    }
                    else
                    {
                        activeResource = IActTrainResources.Count - 1;
                    }
                    break;
                case Move.Last:
                    activeResource = IActTrainResources.Count - 1;
                    break;
            }
            if (currentActiveResource != activeResource)
            {
                OnRefreshTraining();
            }
        }

        public void ResetResults()
        {
            foreach (IActTrainResource r in IActTrainResources)
            {
                r.ResourceResults.Reset();
            }
        }

        /// <summary>
        /// Results are reset first, so every entry is classified again after any data change.
        /// </summary>
        public void Training_DataChanged(object sender, DataChangedEventArgs e)
        {

            ResetResults();

            // Any updated ID refreshes every sample resource from the engine's stored data, not
            // only the ones listed.
            if (e.UpdatedDocumentIDs.Count > 0)
            {
                foreach (IActTrainResource r in IActTrainResources)
                {
                    if (r is ActSampleResource)
                    {
                        ActSampleResource s = r as ActSampleResource;
                        DocumentData dd = engine.GetDocumentData(s.SampleID);
                        s.Active = dd.Active;
                        r.TrainedClass = dd.ClassName;
                    }

                }

            }

            foreach (int documentID in e.DeletedDocumentIDs)
            {
                for (int i = 0; i < IActTrainResources.Count; i++)
                    {
                        IActTrainResource r = IActTrainResources[i];
                        if (r is ActSampleResource && (r as ActSampleResource).SampleID == documentID)
                        {
                            // Keeps the same entry active when an earlier one is removed: active
                            // 3, removing index 1 gives active 2.
                            if (ActiveResource > i) activeResource--;
                            IActTrainResources.RemoveAt(i);
                            // Steps back so the entry shifted into slot i is checked too.
                            i--;
                        }
                    }


            }
        }

        public virtual bool ActiveDocumentIsInMyDocumentsToTrainFolder()
        {
            if (activeResource < IActTrainResources.Count  && IActTrainResources[activeResource] is ActTrainDocumentResource && ((ActTrainDocumentResource)IActTrainResources[activeResource]).IsInMyDocumentsToTrainFolder)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes every document resource that lies in the to-train folder and returns how many
        /// were removed; the active index is not changed here.
        /// </summary>
        public virtual int DeleteMyDocumentsToTrainFolderDocuments()
        {

            int counter = 0;
            for (int i = 0; i < IActTrainResources.Count; i++)
            {
                if (IActTrainResources[i] is ActTrainDocumentResource && ((ActTrainDocumentResource)IActTrainResources[i]).IsInMyDocumentsToTrainFolder)
                {
                    IActTrainResources.RemoveAt(i);
                    i--;
                    counter++;
                }
            }
            return counter;
        }
        #region SampleResource
        public virtual bool DeleteActiveSampleResourcesFromDisplay()
        {
            // The active entry is checked before removal, because afterwards the index may point
            // at a different entry.
            bool activeSample = false;
            if (ActiveExistingDocument() is ActSampleResource)
            {
                activeSample = true;
            }
            for (int i = 0; i < IActTrainResources.Count; i++)
            {
                if (IActTrainResources[i] as ActSampleResource != null)
                {
                    IActTrainResources.RemoveAt(i);
                    i--;
                }
            }
            return activeSample;
        }
        #endregion
        #region ShowDocumentPending
        public bool ShowDocumentPending
        {
            get
            {
                return showDocumentPending;
            }
            set
            {
                showDocumentPending = value;
            }
        }
        #endregion
        #region RefreshTraining
        public event EventHandler RefreshTraining;

        public void OnRefreshTraining()
        {
            if (RefreshTraining != null)
            {
                RefreshTraining(this, EventArgs.Empty);
            }
        }
        #endregion
        #region DocumentTrainedDeleted
        public event EventHandler DocumentTrainedDeleted;

        protected virtual void OnDocumentTrainedDeleted()
        {
            if (DocumentTrainedDeleted != null)
            {
                DocumentTrainedDeleted(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Empty names are ignored, and DocumentTrainedDeleted fires only when a name is new to the
        /// set.
        /// </summary>
        internal void AddTrainedDeletedOriginFileName(string originFileName)
        {
            if (originFileName == "")
            {
                return;
            }
            if (!trainedDeletedOriginFileNames.ContainsKey(originFileName))
            {
                trainedDeletedOriginFileNames.Add(originFileName, 0);
                OnDocumentTrainedDeleted();
            }
        }

        /// <summary>
        /// Works on a copy, so names that still belong to a document resource in the list are left
        /// out of the result without being removed from the stored set.
        /// </summary>
        internal List<string> GetTrainedDeletedOriginFilenames()
        {
            Dictionary<string, int> originFilenames = new Dictionary<string, int>(trainedDeletedOriginFileNames);
            foreach (IActTrainResource trainResource in IActTrainResources)
            {
                if (trainResource is ActTrainDocumentResource && originFilenames.ContainsKey((trainResource as ActTrainDocumentResource).OriginFileName))
                {
                    originFilenames.Remove((trainResource as ActTrainDocumentResource).OriginFileName);
                }
            }
            return new List<string>(originFilenames.Keys);
        }

        internal void RemoveTrainedDeletedOriginFilenames(List<string> trainedDeletedOriginFilenameList)
        {
            foreach (string filename in trainedDeletedOriginFilenameList)
            {
                if (trainedDeletedOriginFileNames.ContainsKey(filename))
                {
                    trainedDeletedOriginFileNames.Remove(filename);
                }
            }
        }

        public void Sort()
        {
            // The active entry is taken before sorting and found again afterwards, so the same
            // item stays active at its new position.
            IActTrainResource activeTrainResource = IActTrainResources[activeResource];
            IActTrainResources.Sort(new IActTrainResourceComparer());
            activeResource = IActTrainResources.IndexOf(activeTrainResource);
            OnRefreshTraining();
        }

        public void SortByOcrQuality()
        {
            IActTrainResource activeTrainResource = IActTrainResources[activeResource];
            IActTrainResources.Sort(new IActTrainResourceComparerByOcrQuality());
            activeResource = IActTrainResources.IndexOf(activeTrainResource);
            OnRefreshTraining();
        }

        /// <summary>
        /// Entries of different State are ordered by the State values; within one State they are
        /// ordered by the confidence of the prime classification result, with 0 when there is none.
        /// </summary>
        public class IActTrainResourceComparer : IComparer<IActTrainResource>
        {
            #region IComparer<IActTrainResource> Members
            public int Compare(IActTrainResource x, IActTrainResource y)
            {
                ActResourceResults xResults = x.ResourceResults;
                ActResourceResults yResults = y.ResourceResults;

                State xState = xResults.GetState();
                State yState = yResults.GetState();

                if (xState == yState)
                {
                    DocumentResult xCandidates = xResults.GetClassificationResult();
                    DocumentResult yCandidates = yResults.GetClassificationResult();

                    float xConfidence = xCandidates.HasResults ? xCandidates.PrimeResult.Confidence : 0.0f;
                    float yConfidence = yCandidates.HasResults ? yCandidates.PrimeResult.Confidence : 0.0f;

                    float id1 = xConfidence;
                    float id2 = yConfidence;
                    switch (xState)
                    {
                        // Warning and Unrecognized put the lowest confidence first: 0.4 comes
                        // before 0.9.
                        case State.Warning:
                            return id1.CompareTo(id2);
                        case State.Unrecognized:
                            return id1.CompareTo(id2);
                        // AutoTrained and every other state put the highest confidence first: 0.9
                        // comes before 0.4.
                        case State.AutoTrained:
                            return id2.CompareTo(id1);
                        default:
                            return id2.CompareTo(id1);
                    }
                }
                else
                {
                    return xState.CompareTo(yState);
                }
            }
            #endregion

        }

        public class IActTrainResourceComparerByOcrQuality : IComparer<IActTrainResource>
        {
            #region IComparer<IActTrainResource> Members
            /// <summary>
            /// Arguments are swapped so the highest OcrQuality comes first.
            /// </summary>
            public int Compare(IActTrainResource a, IActTrainResource b)
            {
                return b.OcrQuality.CompareTo(a.OcrQuality);
            }
            #endregion
        }
    }

    /// <summary>
    /// Keeps the orientation read at load time apart from the working orientation, which can be
    /// changed afterwards.
    /// </summary>
    class SourceInformation
    {
        int orientation;
        int loadedOrientation;
        bool orientationHasBeenLoaded;

        public int LoadedOrientation
        {
            get
            {
                return loadedOrientation;
            }
            // Only the first load also sets Orientation; loading 90 and then 180 leaves
            // Orientation at 90 unless it was set directly.
            set
            {
                loadedOrientation = value;
                if (!orientationHasBeenLoaded)
                {
                    orientation = loadedOrientation;
                }
                orientationHasBeenLoaded = true;
            }
        }

        public int Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        public bool OrientationLoaded
        {
            get
            {
                return orientationHasBeenLoaded;
            }
        }
    }
}
