/*
 * Clusters the training documents with an ART engine and keeps the resulting list of centers.
 * Start walks the documents, lets the engine transform each one and reads back the ART verdict.
 * Documents with no matching sample are trained into the engine as new centers; the rest join the
 * center whose sample id matched. Centers created by training are marked as not already existing,
 * which RepositoryWasModified and RemoveAllInsertedCenters rely on to find and delete them later,
 * and ExportToDirectory writes the same list to disk.
 */
using System.Collections.Generic;
using System.Xml;

using DrabeTix.Act.Design.Training;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ClusteringAction : ProgressAction
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ClusteringAction));

        private ActTrainResources trainResources;
        private IClusterEngine transformerEngine;
        private List<Center> centers;

        public ClusteringAction(ActTrainResources trainResources, IClusterEngine transformerEngine, IProgressDialog progressDialog)
            : base(progressDialog)
        {
            this.trainResources = trainResources;
            this.transformerEngine = transformerEngine;
            this.centers = new List<Center>();
        }

        internal List<Center> Centers
        {
            get
            {
                return this.centers;
            }
        }

        public void ExportToDirectory(string directory, bool silent)
        {
            var newProgressDialog = new ProgressDialog {Caption = "Exporting to Directory"};
            var newAction = new ExportToDirectoryAction(this.centers, directory, newProgressDialog);
            newProgressDialog.ShowDialog();

            if (!silent)
            {
                System.Windows.Forms.MessageBox.Show("Export done.", "Export to Folder");
            }
        }

        public override void Start()
        {
            // The order of first appearance, and so which documents become centers, follows this
            // OCR quality ranking.
            this.trainResources.SortByOcrQuality();
            for (int resourceIndex = 0; resourceIndex < this.trainResources.DocumentCount; ++resourceIndex)
            {

                this.trainResources.ActiveResource = resourceIndex;
                var docResource = (ActTrainDocumentResource)this.trainResources.ActiveExistingDocument();

                // The index is zero-based, so the first document reads '0 of N'.
                this.ProgressDialog.Line1 = string.Format("{0} of {1}. Clusters so far: {2}", resourceIndex, this.trainResources.DocumentCount, this.centers.Count);
                this.ProgressDialog.Line2 = docResource.FileName;
                this.ProgressDialog.Line3 = "Clustering...";

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(docResource.FileName);
                DataPool dataPool = new DataPool(xmlDocument);
                string className = ((DataNode)((Field)dataPool.RootNode).Annotations["ClassName"]).Value;
                string name = ((DataNode)((Field)dataPool.RootNode).Annotations["Name"]).Value;

                // ReadArtNode below reads from the XmlDocument the pool was built on, after the
                // engine has transformed the pool.
                this.RunArt(dataPool);

                int sampleId = -1;
                int artConfidence = -1;
                string artClassName = string.Empty;
                ReadArtNode(xmlDocument, ref sampleId, ref artConfidence, ref artClassName);

                // A sample id still at -1 means the ART node gave no SampleDocumentId, so this
                // document is trained into the engine as a new center under its own class name.
                if (sampleId == -1)
                {
                    ((DataNode)((Field)dataPool.RootNode).Documents[0]).Rename(className);
                    sampleId = this.transformerEngine.TrainDocument(dataPool);
                    this.centers.Add(new Center(name, className, sampleId, false, docResource));
                }
                else
                {
                    // This may create a placeholder center if the matched sample was not trained
                    // during this run.
                    Center center = this.GetCenter(sampleId, artClassName);
                    center.Members.Add(new Member(name, className, center, artConfidence, docResource));
                }
            }

            this.SortClusters();
        }

        private Center GetCenter(int sampleId, string artClassName)
        {
            foreach (var center in this.centers)
                if (center.SampleId == sampleId)
                    return center;

            // A center for a sample already in the repository: it is marked as already existing
            // and backed by an ArtSampleResource, so it is neither copied on export nor removed
            // later.
            Center newCenter = new Center("Sample " + sampleId.ToString(), artClassName, sampleId, true, new ArtSampleResource(sampleId, this.transformerEngine, this.trainResources));
            this.centers.Add(newCenter);
            return newCenter;
        }

        public static void ReadArtNode(XmlDocument xmlDocument, ref int sampleId, ref int artConfidence, ref string artClassName)
        {
            // Takes the first element anywhere in the document whose producer attribute is
            // 'DrabeTix ART'; that element's name is used as the ART class name.
            XmlNode requiredProducerNode = xmlDocument.SelectSingleNode("//*[@producer='DrabeTix ART']");

            XmlNode sampleDocumentIdNode = requiredProducerNode.SelectSingleNode("ART/SampleDocumentId");
            // Values whose nodes are missing stay as passed in, so the caller's -1 defaults
            // survive; int.Parse throws on non-numeric text.
            if (sampleDocumentIdNode != null)
                sampleId = int.Parse(sampleDocumentIdNode.InnerText);

            XmlNode confidenceAttribute = requiredProducerNode.SelectSingleNode("@confidence");
            if (confidenceAttribute != null)
                artConfidence = int.Parse(confidenceAttribute.InnerText);

            artClassName = requiredProducerNode.Name;
        }

        private void RunArt(DataPool pool)
        {
            this.transformerEngine.Transform(pool);
        }

        internal void RemoveAllInsertedCenters()
        {
            ProgressDialog newProgressDialog = new ProgressDialog();
            newProgressDialog.Caption = "Deleting Samples from Repository";
            RemoveSamplesAction newAction = new RemoveSamplesAction(this.centers, this.transformerEngine, newProgressDialog);
            newProgressDialog.ShowDialog();
        }

        internal bool RepositoryWasModified()
        {
            foreach (var center in this.centers)
                if (center.AlreadyExisting == false)
                    return true;

            return false;
        }

        private void SortClusters()
        {
            this.centers.Sort();

            foreach (var center in this.centers)
                center.Members.Sort();
        }

    }
}
