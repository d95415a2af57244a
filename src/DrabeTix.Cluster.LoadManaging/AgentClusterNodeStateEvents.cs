using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Cluster
{
 /// <summary>
 /// SMStates des lokalen ClusterNodes
 /// </summary>
 public enum AgentClusterNodeState
 {
  /// <summary>
  /// Lokaler ClusterNode ist nicht bei einem ClusterNodeController angemeldet.
  /// </summary>
  Off=0,
  /// <summary>
  /// Lokaler ClusterNode ist nicht bei einem ClusterNodeController angemeldet, wartet aber auf Antwort vom CI nach einer Anmeldeanfrage.
  /// </summary>
  Requesting=1,
  /// <summary>
  /// Lokaler ClusterNode ist bei einem ClusterNodeController angemeldet.
  /// </summary>
  Ready=2,
  /// <summary>
  /// es ist ein unrecoverbabrer Fehler aufgetreten. Der Container muss terminiert und neu gestartet werden.
  /// </summary>
  Error=3,
  /// <summary>
  /// Closing and End have no summary. The values are explicit, so inserting a member does not
  /// renumber the others.
  /// </summary>
  Closing=4,
  End=5
 }

 /// <summary>
 /// Art des Beendens
 /// </summary>
 public enum CloseMode
 {
  /// <summary>
  /// Passed to IClusterNodeControllerStateEvents.EndClose.
  /// </summary>
  Close=0,
  Reset=1
 }

 /// <summary>
 /// wird beim Herunterfahren eines ClusterNodes ausgelöst
 /// </summary>
 public delegate void ClusterNodeShutdownEventHandler(object sender, EventArgs e);

 /// <summary>
 /// Events im AgentClusterNodeState 
 /// </summary>
 internal interface IAgentClusterNodeStateEvents
 {
  /// <summary>
  /// Request hands out an IClusterNode and EndRequest takes one back, so they form a pair. Close,
  /// bounded by a timeout, pairs with EndClose the same way.
  /// </summary>
  IClusterNode Request();
  void EndRequest(IClusterNode innerClusterNode);
  bool Unregister();
  void Close(TimeSpan timeout);
  void EndClose();
 }
}
