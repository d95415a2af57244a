/*
 * Opens the cluster configuration dialog modally, pointed at the cluster application on port 23000
 * of the info services host.
 */
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class ClusterHelper
    {

        public static void ShowLocalClusterConfiguration()
        {
            string remoteUrl;
            try
            {
                string host = DispatchHelper.GetInfoServicesHost();
                remoteUrl = string.Format("tcp://{0}:23000/DrabeTix.Cluster.Application", host);

            }
            catch
            {
                // Any exception from the host lookup falls back to localhost, so the dialog still
                // opens.
                remoteUrl = "tcp://localhost:23000/DrabeTix.Cluster.Application";
            }

            var dialooge = new DrabeTix.Cluster.Gui.ConfigurationDialog();
            dialooge.Init(remoteUrl);
            dialooge.ShowDialog();
        }
    }
}
