/*
 * Describes one entry of the tree: operations on its children, its name, parent and child
 * collection, display data for a Windows Forms tree, and a link to the owning ITreeController.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Basis-Interface für TreeNode.
/// </summary>
public interface ITreeNodeController
{
    #region Implementation (Interface ITreeNodeController)
    void Rename(string name);
    void RemoveChild(ITreeNodeController childController);
    void MoveUpChild(ITreeNodeController childController);
    void MoveDownChild(ITreeNodeController childController);

    /// <summary>
    /// Bestimme Eigenschaften-Objekt vom TreeNodeController.
    /// </summary>
    object GetProperties();
    #endregion

    #region Properties (Interface ITreeNodeController)
    ITreeController TreeController { get; }
    /// <summary>
    /// Name and Parent are the only settable properties; all others are read-only.
    /// </summary>
    string Name { get; set; }
    ITreeNodeController Parent { get; set; }
    TreeControllerCollection Nodes { get; }
    Image Image { get; }
    ContextMenu ContextMenu { get; }
    string FullPath { get; }
    string ToolTipText { get; }
    #endregion
}
