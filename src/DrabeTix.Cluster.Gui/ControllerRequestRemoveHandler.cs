namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Callback für die Anfrage zum löschen eines Tree-Node.
/// </summary>
public delegate void ControllerRequestRemoveHandler(object sender,
                                                    ControllerRequestRemoveHandlerArgs e);
