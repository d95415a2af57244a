/*
 * Declares COM-visible undo and redo: a switch to enable it, CanUndo and CanRedo queries, the two
 * actions, and a settable integer level.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.DocumentModel
{
  [ ComVisible( true ) ]
  [ Guid( "D6E7BDD9-CF72-4f49-A545-60770E283F68" ) ]
  public interface IUndoable
  {
    bool UndoEnabled 
    { 
      get; set; 
    }

    bool CanUndo
    {
      get;
    }

    bool CanRedo
    {
      get;
    }

    void Undo();

    void Redo();

    int Level 
    { 
      get; set; 
    }
  }
}
