namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// This namespace contains the action interface and all action classes 
  /// common for any kind of client.
  /// </summary>
  /// <remarks>
  /// <br><br><hr><b>Class Diagram for Actions</b><br><br></br></br></hr>
  /// <img src="Actions.gif">
  /// </img></remarks>
  class NamespaceDoc
  {
  }
}
