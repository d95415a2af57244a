/*
 * Builds the class-management list by merging four sources into one dictionary keyed by class
 * name: repository sample counts, the trainable class list in the parameters, class-specific
 * thresholds and the engine's class tree. The dictionary is cached in repositoryClasses, dropped
 * when the engine reports an engine-parameter change, and rebuilt lazily by GetClassViewItems,
 * which refreshes every flag on each call. Classes with nothing behind them are pruned from it.
 * GetSelectedSampleIDs finds the sample IDs that DeleteClasses then deletes, and the list stays
 * empty for the whole of a deletion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Provides data for classification overview (end user class management).
    /// </summary>
    public class ClassOverview
    {
        private ActEngine engine;                  
        /// <summary>
        /// Null means the cache has not been built, either at first or after a parameter change.
        /// GetClassViewItems changes and returns this very instance, so callers share it.
        /// </summary>
        private Dictionary<string, ClassViewItem> repositoryClasses;
        /// <summary>
        /// This is false only while DeleteClasses runs; during that time InitClassViewItems leaves
        /// the cache alone and GetClassViewItems returns a new empty dictionary.
        /// </summary>
        private bool displayEnabled = true;

        public ClassOverview(ActEngine engine)
        {
            this.engine = engine;
            this.engine.ParameterChanged += new EventHandler<ParameterEventArgs>(this.engine_ParameterChanged);
        }

        private void engine_ParameterChanged(object sender, ParameterEventArgs e)
        {
            // Only engine-parameter changes drop the cache; all other changes keep it.
            if (e.EngineParameterChanged)
            {
                this.repositoryClasses = null;
            }
        }

        /// <summary>
        /// Updates overview items with data
        /// about document classes from repository.
        /// </summary>
        public void InitClassViewItems()
        {
            if (!this.displayEnabled)
            {
                return;
            }

            // The new dictionary replaces the old one before the query, so if the SQL query fails,
            // the cache keeps only the classes added so far and the error is traced, not thrown.
            this.repositoryClasses = new Dictionary<string, ClassViewItem>();

            try
            {
                foreach (KeyValuePair<string, int> repositoryClass in this.engine.GetClassStatistic())
                {
                    ClassViewItem item = new ClassViewItem(repositoryClass.Key);
                    item.SampleCount = repositoryClass.Value;

                    this.repositoryClasses.Add(repositoryClass.Key, item);
                }
            }
            catch(System.Data.SqlClient.SqlException e)
            {
                TraceManager.GetTracer(this.GetType()).WriteError(e);
            }
        }

        /// <summary>
        /// Provides all classes that may be listed within ClassOverview
        /// independly whether the classes exists in repository or not.
        /// </summary>
        /// <param name="inTrainingClient">Specifies whether classifier control center (ICC) is in training mode (text).</param>
        /// <returns><see cref="ClassViewItem"/>s</returns>
        public Dictionary<string, ClassViewItem> GetClassViewItems(bool inTrainingClient)
        {
            if (!this.displayEnabled)
            {
                return new Dictionary<string, ClassViewItem>();
            }

            // indicating document classes existing in repository
            if (this.repositoryClasses == null)
            {
                this.InitClassViewItems();
            }

            // indicating document classes to be trained (text classification only)
            System.Collections.Specialized.StringCollection trainableClasses = new System.Collections.Specialized.StringCollection();
            // StringCollection.Contains compares strings exactly, case included.
            trainableClasses.AddRange(this.engine.Parameters.ClassNames.GetClassNames());

            foreach (ClassViewItem item in this.repositoryClasses.Values)
            {
                // This is reset on every item each call, so a class taken off the class list loses
                // the flag next time.
                item.IsTrainable = trainableClasses.Contains(item.ClassName);
            }

            // ... and add them if not existing
            foreach (string className in trainableClasses)
            {
                // A class that is only on the class list shows up with SampleCount 0.
                if (!this.repositoryClasses.ContainsKey(className))
                {
                    ClassViewItem item = new ClassViewItem(className);
                    item.IsTrainable = true;
                    this.repositoryClasses.Add(className, item);
                }
            }

            // (re-)setting specific thresholds
            foreach (ClassViewItem item in this.repositoryClasses.Values)
            {
                // "no" is the exact marker that CanBeDeleted checks for.
                string specificThreshold = "no";
                if (this.engine.Parameters.Thresholds.ContainsSpecificThreshold(item.ClassName))
                {
                    ThresholdPair pair = this.engine.Parameters.Thresholds.GetThresholdPair(item.ClassName);
                    // The values are shown as whole percentages, so Threshold 0.85 and Distance
                    // 0.1 give "85 / 10".
                    float conf = (pair.Threshold * 100);
                    specificThreshold = conf.ToString("0", CultureInfo.InvariantCulture) + " / " + (pair.Distance * 100).ToString("0", CultureInfo.InvariantCulture);
                }

                item.SpecificThresholds = specificThreshold;
            }

            // ... and add them if not existing
            foreach (string className in this.engine.Parameters.Thresholds.GetSpecificResultClassNames())
            {
                ThresholdPair pair = this.engine.Parameters.Thresholds.GetThresholdPair(className);
                float conf = (pair.Threshold * 100);
                string specificThreshold = conf.ToString("0", CultureInfo.InvariantCulture) + " / " + (pair.Distance * 100).ToString("0", CultureInfo.InvariantCulture);
                if (!this.repositoryClasses.ContainsKey(className))
                {
                    ClassViewItem item = new ClassViewItem(className);
                    item.SpecificThresholds = specificThreshold;
                    this.repositoryClasses.Add(className, item);
                }
            }

            // indicating document classes in the classification engine
            System.Collections.Specialized.StringCollection engineClasses = new System.Collections.Specialized.StringCollection();

            // With no class tree, every item's IsInClassTree becomes false.
            if (this.engine.EngineClassTree != null)
            {
                engineClasses.AddRange(this.engine.EngineClassTree.GetClasses());
            }
            
            foreach (ClassViewItem item in this.repositoryClasses.Values)
            {
                item.IsInClassTree = engineClasses.Contains(item.ClassName);
            }

            // ... and add them if not existing
            foreach (string className in engineClasses)
            {
                if (!this.repositoryClasses.ContainsKey(className))
                {
                    ClassViewItem item = new ClassViewItem(className);
                    item.IsInClassTree = true;
                    this.repositoryClasses.Add(className, item);
                }
            }


            // Remove all items that are not 'deletable'
            // This has to be done last since all flags have to be set correctly
            List<string> toRemove = new List<string>();
            // Here CanBeDeleted means nothing backs the class. In the training client that is no
            // samples and not trainable; outside it, there must also be no specific threshold and
            // no class-tree entry. A class with only a threshold is therefore dropped in the
            // training client but kept elsewhere. Keys are collected first because a dictionary
            // cannot be changed while it is being enumerated.
            foreach (KeyValuePair<string, ClassViewItem> p in this.repositoryClasses)
            {
                if (p.Value.CanBeDeleted(inTrainingClient))
                {
                    toRemove.Add(p.Key);
                }
            }
            foreach (string s in toRemove)
            {
                this.repositoryClasses.Remove(s);
            }

            // The cached instance itself is returned, with the pruning applied to the cache.
            return this.repositoryClasses;
        }

        /// <summary>
        /// Returns all sample ids of provided class names.
        /// </summary>
        /// <param name="classNames">Classes to fetch samples for.</param>
        /// <exception cref="ArgumentNullException" />
        public List<int> GetSelectedSampleIDs(IList<string> classNames)
        {
            if (classNames == null)
            {
                throw new ArgumentNullException("classNames");
            }

            // Every repository document is mapped to its class name, and an exact name match
            // selects it; an empty classNames gives an empty list.
            Dictionary<int, string> allRepositoryDocuments = this.engine.GetDocumentClasses();

            List<int> sampleIDsToDelete = new List<int>();
            foreach (KeyValuePair<int, string> kvp in allRepositoryDocuments)
            {
                if (classNames.Contains(kvp.Value))
                {
                    sampleIDsToDelete.Add(kvp.Key);
                }
            }
            return sampleIDsToDelete;
        }

        /// <summary>
        /// Deletes classes and their document from repository.
        /// </summary>
        /// <param name="classNames">classes to delete</param>
        /// <param name="sampleIDsToDelete">ids of documents to delete</param>
        public void DeleteClasses(List<string> classNames, List<int> sampleIDsToDelete)
        {
            if (classNames == null)
            {
                throw new ArgumentNullException("classNames");
            }

            if (sampleIDsToDelete == null)
            {
                throw new ArgumentNullException("sampleIDsToDelete");
            }

            try
            {
                // The display stays disabled for the whole deletion and is enabled again in
                // finally, even after a failure.
                this.displayEnabled = false;

                foreach (string className in classNames)
                {
                    this.engine.Parameters.ClassNames.Remove(className);
                }
                // If Save fails, a MessageBoxException is thrown before any thresholds or
                // documents are touched.
                if (!this.engine.Parameters.ClassNames.Save())
                {
                    throw new MessageBoxException("The contents of the class list has been modified outside of your session." + Environment.NewLine + "The actual contents will be reloaded." + Environment.NewLine + "Please select the classes to be deleted again.");
                }

                this.engine.Parameters.Thresholds.RemoveSpecificThresholds(classNames.ToArray());

                // Documents are deleted and training is finished only when there are sample IDs;
                // classes without samples change only the parameters.
                if (sampleIDsToDelete.Count > 0)
                {
                    this.engine.DeleteDocuments(sampleIDsToDelete.ToArray());
                    this.engine.FinishTraining();
                }
            }
            finally
            {
                this.displayEnabled = true;
            }
        }
    }
}
