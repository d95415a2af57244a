namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Callback für das rücksetzen der Ansicht
/// </summary>
public delegate void ControllerClearedEventHandler(object sender,
                                                   ControllerEventArgs e);
