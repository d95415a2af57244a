/*
 * Runs a cluster analysis in two dialogs: a training dialog first gathers resources, then a
 * ClassifyAnalysisForm analyzes them. With null parameters the run is interactive: the user
 * decides whether to reuse cached OCR data and picks the documents. With parameters the cache is
 * kept or deleted by KeepCache and items come from ClusterDirectory. The training dialog's
 * ResourcesSelected2 event creates the analysis form and stores it in a field; after the training
 * dialog closes, that form is shown only if it was created, and then disposed. The selected
 * directory is kept on the instance for the next run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Act.Design.StartTraining;
using DrabeTix.Act.Design.Training;
using DrabeTix.Act.Design;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ClassifyAnalyzer
    {
        private ClassifyAnalysisForm classifyAnalysisDialog;
        /// <summary>
        /// Holds the directory chosen in the last run so the next run on this instance starts from
        /// it.
        /// </summary>
        private string selectedDirectory = null;
        private ClusteringParameters clusteringParameters;

        public void StartAnalysis(String moduleName, IClusterEngine artTransformerEngine, ClusteringParameters clusteringParameters)
        {
            this.clusteringParameters = clusteringParameters;

            var tempTrainingFolder = GetTempTrainingFolder();
            if (clusteringParameters == null)
            {
                AskForKeepingCache(tempTrainingFolder);
            }
            else
            {
                // Deletes the whole cache folder, subfolders included, unless the parameters ask
                // to keep it.
                if (!clusteringParameters.KeepCache)
                    Directory.Delete(tempTrainingFolder, true);
            }

            SitemapProject sitemapProject = null;
            if (clusteringParameters != null) sitemapProject = clusteringParameters.SitemapProject;

            IStartTraining trainingEnvironment = new StartTrainingAdapter(tempTrainingFolder, sitemapProject);
            var extensions = new List<ITrainingExtension>();

            var analyzeCandidatesExtension = new DefaultAnalyzeCandidatesExtension();
            // Int32.MaxValue leaves the number of documents per folder unlimited.
            analyzeCandidatesExtension.MaxDocumentsPerFolder = Int32.MaxValue;
            if (selectedDirectory != null)
                analyzeCandidatesExtension.SelectedDirectory = selectedDirectory;

            extensions.Add(analyzeCandidatesExtension);

            using (TrainingDialog trainingDialog = new TrainingDialog(trainingEnvironment.TempTrainingFolder,
                       trainingEnvironment.runtimeProxy, extensions, trainingEnvironment.BasePath))
            {
                trainingDialog.EditorNameExtension = GetEditorNameExtension(moduleName);

                try
                {
                    // The handler is removed in finally so the dialog does not keep calling back
                    // into this instance after the run.
                    trainingDialog.ResourcesSelected2 += this.trainingDialog_ResourcesSelected;
                    if (clusteringParameters == null)
                    {
                        trainingDialog.OpenDialog(moduleName);
                    }
                    else
                    {
                        // With parameters the items come from ClusterDirectory, and the dialog is
                        // opened with a second argument of true.
                        analyzeCandidatesExtension.CreateTrainingItems(clusteringParameters.ClusterDirectory);
                        trainingDialog.OpenDialog(moduleName, true);
                    }
                }
                finally
                {
                    trainingDialog.ResourcesSelected2 -= this.trainingDialog_ResourcesSelected;
                }
            }
            this.selectedDirectory = analyzeCandidatesExtension.SelectedDirectory;


            // Null here means no resources were selected, so there is nothing to analyze.
            if (classifyAnalysisDialog == null) return;

            try
            {
                classifyAnalysisDialog.ArtTransformerEngine = artTransformerEngine;
                classifyAnalysisDialog.ShowDialog();
            }
            finally
            {
                classifyAnalysisDialog.Dispose();
                // Cleared after disposing so the next run starts without a form until resources
                // are selected again.
                classifyAnalysisDialog = null;
            }
        }

        private void AnalyzeResources(ActTrainResources actTrainResources)
        {
            // Built with the current run's parameters, which may be null in an interactive run.
            classifyAnalysisDialog = new ClassifyAnalysisForm(clusteringParameters);
            classifyAnalysisDialog.ActTrainResources = actTrainResources;
        }

        private static void AskForKeepingCache(string tempTrainingFolder)
        {
            // The user is asked only when subfolders exist; an empty or file-only folder is kept
            // without a prompt.
            if (Directory.GetDirectories(tempTrainingFolder).Length > 0)
            {
                var dialogResult = MessageBox.Show(
                    "Cached OCR data have been found at '" + tempTrainingFolder +
                    "'. Click 'Yes' to use these data or 'No' to perform OCR again.", "Use Cached OCR Data",
                    MessageBoxButtons.YesNo);
                if (dialogResult == DialogResult.No)
                {
                    Directory.Delete(tempTrainingFolder, true);
                }
            }
        }

        private string GetEditorNameExtension(string moduleName)
        {
            return string.Format("ART Module '{0}'", moduleName);
        }

        private static string GetTempTrainingFolder()
        {
            // A fixed folder name under the application temp path, so cached OCR data carry over
            // between runs.
            string tempTrainingFolder = Path.Combine(SpecialFolders.GetTempPath(),
                "DrabeTix Professional ART ClusterAnalysis");

            if (!Directory.Exists(tempTrainingFolder))
            {
                Directory.CreateDirectory(tempTrainingFolder);
            }
            return tempTrainingFolder;
        }

        private void trainingDialog_ResourcesSelected(object sender, ResourcesEventArgs resourcesEventArgs)
        {
            AnalyzeResources(resourcesEventArgs.ActTrainResources);
        }
    }
}
