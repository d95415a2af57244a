/*
 * Declares the contract for a tree view that works through node controllers rather than nodes
 * directly. It exposes a set of events and a set of On-methods, each taking the
 * ITreeNodeController concerned. It also exposes the collection of top-level node controllers.
 * Each node controller points back to its tree through ITreeNodeController.TreeController, so tree
 * and nodes reference each other.
 */
namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Basis-Interface für TreeView.
/// </summary>
public interface ITreeController
{
    #region Events (Interface ITreeController)
    /// <summary>
    /// Benenne Eintrag um. <see cref="ControllerChangedEventHandler"/>
    /// </summary>
    event ControllerChangedEventHandler Renaming;

    /// <summary>
    /// Eintrag entfert. <see cref="ControllerChangedEventHandler"/>
    /// </summary>
    event ControllerChangedEventHandler ChildRemoved;
    /// <summary>
    /// Eintrag eingefügt. <see cref="ControllerChangedEventHandler"/>
    /// </summary>
    event ControllerChangedEventHandler ChildInserted;

    /// <summary>
    /// Eintrag umbenannt. <see cref="ControllerRenameEventHandler"/>
    /// </summary>
    event ControllerRenameEventHandler Renamed;
    /// <summary>
    /// Selected and Cleared share ControllerEventArgs by their delegate types, while RequestRemove
    /// and Waiting each use their own argument type.
    /// </summary>
    event ControllerSelectedEventHandler Selected;
    event ControllerRequestRemoveHandler RequestRemove;
    event ControllerClearedEventHandler Cleared;
    event ControllerWaitingEventHandler Waiting;

    #endregion

    #region Implementation (Interface ITreeController)
    void OnRenaming(ITreeNodeController controller);
    void OnChildRemoved(ITreeNodeController controller,
                        int index,
                        ITreeNodeController childController);
    void OnChildInserted(ITreeNodeController controller,
                         int index,
                         ITreeNodeController childController);
    void OnNameChanged(ITreeNodeController controller,
                       string oldName,
                       string newName);
    void OnCleared(ITreeNodeController controller);
    void OnSelected(ITreeNodeController controller);
    /// <summary>
    /// The only member that returns a value, so the caller receives a bool; the node to remove is
    /// described by a string array path.
    /// </summary>
    bool OnRequestRemove(ITreeNodeController controller,
                         string[] elementsPath);
    void OnWaiting(ITreeNodeController controller,
                   bool waiting);

    #endregion

    #region Properties (Interface ITreeController)
    /// <summary>
    /// Uses the same collection type as ITreeNodeController.Nodes, so top-level entries and child
    /// entries are held the same way.
    /// </summary>
    TreeControllerCollection Nodes { get; }
    #endregion
}
