/*
 * Writes a clustering result into a folder: a text protocol, a centers folder, an isolates folder
 * and one cluster_NNNNN folder for each cluster of two or more. Clusters are numbered by their
 * position in the centers list. Every copied file gets a prefix of cluster number, member index
 * and confidence, so files from one cluster sort together. Only centers not already existing are
 * copied as files, and each copied data pool brings along its image sources and their .xml
 * metadata files.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Design;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ExportToDirectoryAction : ProgressAction
    {
        List<Center> centers;
        string directory;
        /// <summary>
        /// Five-digit zero padding is used for cluster numbers and member indices, so 7 becomes
        /// 00007.
        /// </summary>
        private const string numberFormatString = "00000";

        public ExportToDirectoryAction(List<Center> centers, string directory, IProgressDialog progressDialog)
            : base(progressDialog)
        {
            this.centers = centers;
            this.directory = directory;
        }

        public override void Start()
        {
            this.ProgressDialog.Line2 = "Exporting ...";

            this.ProgressDialog.Line1 = "Protocol";
            ExportProtocol(directory);

            this.ProgressDialog.Line1 = "Centers";
            ExportCenters(directory);

            string isolateDirectory = Path.Combine(directory, "isolates");
            Directory.CreateDirectory(isolateDirectory);

            for (int clusterNumber = 0; clusterNumber < this.centers.Count; ++clusterNumber)
            {
                this.ProgressDialog.Line1 = string.Format("Cluster {0} of {1}", clusterNumber, this.centers.Count);
                // Folder names use the same padding, so cluster 12 goes to cluster_00012;
                // ExportOneCluster creates the folder only when it is needed.
                string clusterDirectory = Path.Combine(directory, "cluster_" + clusterNumber.ToString(numberFormatString));
                ExportOneCluster(this.centers[clusterNumber], clusterDirectory, isolateDirectory, clusterNumber);
            }
        }

        private void ExportOneCluster(Center center, string clusterDirectory, string isolateDirectory, int clusterNumber)
        {
            // Centers use member index 00000 and confidence 100, so cluster 3 gives the prefix
            // 00003_00000_100_.
            string filePrefix = clusterNumber.ToString(numberFormatString) + "_" + "00000" + "_" + "100" + "_";
            // A cluster with ClusterSize below 2 gets no folder of its own; its center goes to
            // isolates.
            if (center.ClusterSize < 2)
            {
                // Export as isolate
                ExportCenter(center, filePrefix, isolateDirectory);
            }
            else
            {
                Directory.CreateDirectory(clusterDirectory);

                // Export center
                ExportCenter(center, filePrefix, clusterDirectory);

                var members = center.Members;
                for (int memberIdx = 0; memberIdx < members.Count; ++memberIdx)
                {
                    var member = members[memberIdx];
                    // Members are numbered from 1 and confidence is padded to three digits, so the
                    // second member of cluster 3 with confidence 87 gets 00003_00002_087_.
                    filePrefix = clusterNumber.ToString(numberFormatString) + "_" + (memberIdx + 1).ToString(numberFormatString) + "_" + member.ArtConfidence.ToString("000") + "_";
                    CopyDatapoolToDirectory(filePrefix, member.FileName, clusterDirectory);
                }
            }
        }

        private void ExportCenter(Center center, string filePrefix, string directory)
        {
            // Only centers trained in this run are copied; already existing ones are skipped in
            // the centers, isolates and cluster folders alike.
            if (!center.AlreadyExisting)
                CopyDatapoolToDirectory(filePrefix, center.FileName, directory);
        }

        private void CopyDatapoolToDirectory(string filePrefix, string datapool, string directory)
        {
            CopyFileToDirectory(filePrefix, datapool, directory);

            DataPool dp = new DataPool();
            dp.Load(datapool);

            foreach (DrabeTix.Data.Xml.Document document in ((DrabeTix.Data.Xml.Field)dp.RootNode).Documents)
            {
                foreach (DrabeTix.Data.Xml.Source source in document.Sources)
                {
                    if (source is DrabeTix.Data.Xml.ImageSource)
                    {
                        string sourceFileName = source.Url;
                        // Each image source is copied with the same prefix as its data pool,
                        // followed by the file of the same name with extension .xml.
                        CopyFileToDirectory(filePrefix, sourceFileName, directory);

                        string sourceMetaFileName = Path.ChangeExtension(sourceFileName, ".xml");
                        CopyFileToDirectory(filePrefix, sourceMetaFileName, directory);
                    }
                }
            }
        }

        private static void CopyFileToDirectory(string filePrefix, string path, string directory)
        {
            // Missing files are skipped silently; File.Copy without the overwrite flag throws an
            // IOException if the target name already exists.
            if (File.Exists(path))
            {
                string targetFileName = Path.Combine(directory, filePrefix + Path.GetFileName(path));
                File.Copy(path, targetFileName);
            }
        }

        private void ExportCenters(string directory)
        {
            string centerDirectory = Path.Combine(directory, "centers");
            Directory.CreateDirectory(centerDirectory);

            for (int centerIndex = 0; centerIndex < this.centers.Count; ++centerIndex)
            {
                Center center = this.centers[centerIndex];
                // The index here is the same list position used for cluster numbers, so a file in
                // centers shares its prefix with the copy in its cluster folder.
                string filePrefix = centerIndex.ToString(numberFormatString) + "_" + "00000" + "_" + "100" + "_";
                ExportCenter(center, filePrefix, centerDirectory);
            }
        }

        private void ExportProtocol(string directory)
        {
            int totalMembers = 0;
            foreach (Center center in this.centers)
                totalMembers += center.ClusterSize;

            string protocolFileName = Path.Combine(directory, "clusterProtocol.txt");
            // Opening the writer creates or overwrites clusterProtocol.txt.
            using (StreamWriter writer = new StreamWriter(protocolFileName))
            {
                writer.WriteLine("Altogether {0} documents in {1} clusters.", totalMembers, this.centers.Count);
                writer.WriteLine();

                // First overview about cluster sizes
                writer.WriteLine("-------- Cluster overview --------");
                writer.WriteLine();
                writer.WriteLine("ClusterId\tClusterSize\tDocsInBigClusters(sum from top)\tDocsInSmallClusters(sum from bottom)");

                int docsInBigClusters = 0;
                for (int clusterId = 0; clusterId < this.centers.Count; ++clusterId)
                {
                    int clusterSize = this.centers[clusterId].ClusterSize;
                    docsInBigClusters += clusterSize;
                    // The last column is written before subtracting, so it counts this cluster and
                    // all clusters after it. With sizes 5, 3 and 1 the rows are 0 5 5 9, then 1 3
                    // 8 4, then 2 1 9 1.
                    writer.WriteLine("{0}\t{1}\t{2}\t{3}", clusterId, clusterSize, docsInBigClusters, totalMembers);
                    totalMembers -= clusterSize;
                }
                writer.WriteLine();

                // Now the class names per cluster 
                writer.WriteLine("-------- Classes overview --------");
                for (int clusterId = 0; clusterId < this.centers.Count; ++clusterId)
                {
                    writer.WriteLine();
                    writer.WriteLine("Cluster " + clusterId.ToString()+":");

                    Center center = this.centers[clusterId];
                    writer.WriteLine(center.Name + " has class '" + center.Class + "'");
                    foreach (var member in center.Members)
                        writer.WriteLine(member.Name + " has class '" + member.Class + "'");
                }

            }
        }
    }
}
