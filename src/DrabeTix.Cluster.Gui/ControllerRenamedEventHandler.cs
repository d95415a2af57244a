namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Callback für das umbenennen eines Tree-Node.
/// </summary>
public delegate void ControllerRenameEventHandler(object sender,
                                                  ControllerRenameEventArgs e);
