/*
 * Gives the training designer its base path, one file-import extension, a temp folder path and a
 * RunTime that runs documents through the given sitemap. The RunTime is built once in the
 * constructor and the same instance is returned by runtimeProxy on every read.
 */
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DataNode = DrabeTix.Data.Xml.DataNode;
using DataNodeCollection = DrabeTix.Data.Xml.DataNodeCollection;
using DrabeTix.Act.Design;
using DrabeTix.Act.Design.StartTraining;
using DrabeTix.Data.Xml;
using Annotation = DrabeTix.Data.Xml.Annotation;
using DrabeTix.Runtime;

namespace DalmeVia.Common.Analysis.Training
{
    public class StartTraining : IStartTraining
    {
        public StartTraining(string sitemapFilename, string basePath, ISynchronizeInvoke synchronizeInvoke)
        {
            this.BasePath = basePath;
            this.runtimeProxy = new RunTime(sitemapFilename, synchronizeInvoke);
        }

        #region IStartTraining Members
        public string BasePath { get; }

        /// <summary>
        /// A new list is built on each call, holding one ImportDirectoryTreeTrainingExtension
        /// labelled "File".
        /// </summary>
        public ArrayList LoadExtensions()
        {
            ArrayList trainingExtensions = new ArrayList();

            ITrainingExtension trainingExtension = new ImportDirectoryTreeTrainingExtension();
            trainingExtension.Text = "File";
            trainingExtensions.Add(trainingExtension);

            return trainingExtensions;
        }

        /// <summary>
        /// Only builds the path under the user's temp directory; nothing here creates the folder.
        /// </summary>
        public string TempTrainingFolder
        {
            get 
            { 
                return Path.Combine(Path.GetTempPath(), "DrabeTix Professional ACT Training");
            }
        }

        public IRuntime runtimeProxy { get; }

        #endregion
    }
}
