/*
 * Declares a Windows Forms dialog that edits a parameter string together with a dictionary and is
 * shown through ShowDialog.
 */
namespace DrabeTix.Cluster
{
  using System.Collections;
  using System.Windows.Forms;

  public interface IClusterNodeObjectParamsDialog {
    string ParamString { get; set; }
    IDictionary Dictionary { get; set; }
    DialogResult ShowDialog();
  }
}
