namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Callback für die Änderung des Controller.
/// </summary>
public delegate void ControllerChangedEventHandler(object sender,
                                                   ControllerChangedEventArgs e);
