/*
 * Declares a Windows Forms dialog that edits an init string together with an operation type.
 */
namespace DrabeTix.Cluster
{
  using System.Windows.Forms;

  public interface IClusterNodeObjectSettingsDialog {
    string InitString { get; set; }
    OperationType OperationType { get; set; }
    DialogResult ShowDialog();
  }
}
