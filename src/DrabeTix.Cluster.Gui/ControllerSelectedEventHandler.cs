namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Callback für die Auswahl des Controller.
/// </summary>
public delegate void ControllerSelectedEventHandler(object sender,
                                                    ControllerEventArgs e);
