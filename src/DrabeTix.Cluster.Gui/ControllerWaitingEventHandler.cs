/*
 * Callback signature taking the sender and a ControllerWaitingEventArgs.
 */
namespace DrabeTix.Cluster.Gui;

public delegate void ControllerWaitingEventHandler(object sender,
                                                   ControllerWaitingEventArgs e);
