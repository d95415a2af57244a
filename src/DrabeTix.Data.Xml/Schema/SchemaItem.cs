/*
 * Base for schema type and element items. Each carries a name, a base type name, child items and a
 * list of dotted class paths, and changing the name or base type marks the owning DataSchema
 * dirty. Adding, renaming or removing class paths raises ClassAdded, ClassRenamed or ClassRemoved
 * with this namespace's ClassEventArgs, whose Path and NewPath both return the first constructor
 * argument. A debugger proxy lists the children's names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace DrabeTix.Data.Xml.Schema {
  /// <summary>
  /// Summary description for SchemaItem.
  /// </summary>
  [DebuggerTypeProxy( typeof( SchemaItemDebugView ) ), DebuggerDisplay( "Name = {Name} Count = {Children.Count}" )]
  public abstract class SchemaItem {
    protected DataSchema schema;

    private string name;
    private string baseType;
    public event ClassEventHandler ClassRenamed;
    public event ClassEventHandler ClassAdded;
    public event ClassEventHandler ClassRemoved;

    private SchemaItemCollection children;
    private List<string> classes;
    public List<string> Classes {
      get { return classes; }
    }

    internal ArrayList References = new ArrayList();

    protected SchemaItem( DataSchema schema, string name, string baseType ) {
      this.schema = schema;
      this.name = name;
      this.baseType = baseType;
      classes = new List<string>();
      children = new SchemaItemCollection( schema );
    }

    public string Name {
      get { return name; }
      set {
        // An unchanged name is ignored. Otherwise, class paths under the old name are renamed
        // first, with the new name as the path, and then the schema is told and marked dirty.
        if( name == value ) return;
        string oldName = name;
        name = value;
        RenameClass( oldName, name, name );
        schema.OnItemRenamed( this, oldName, value );
        schema.isDirty = true;
      }
    }

    public string BaseType {
      get { return baseType; }
      set {
        if( baseType == value ) return;
        baseType = value;
        schema.isDirty = true;
      }
    }

    /// <summary>
    /// Looks the base type name up in the schema's TypeItems.
    /// </summary>
    public SchemaItem GetBaseType() {
      return schema.TypeItems[baseType];
    }

    /// <summary>
    /// With generateFieldType set and base type fieldType, a new TypeItem that is not registered in
    /// the schema is built on every call.
    /// </summary>
    public SchemaItem GetBaseType( bool generateFieldType ) {
      if( ( !generateFieldType ) || ( BaseType != "fieldType" ) ) {
        return GetBaseType();
      }
      else {
        return new TypeItem( schema, "fieldType", string.Empty );
      }
    }

    public SchemaItemCollection Children {
      get { return children; }
    }

    public DataSchema Schema {
      get { return schema; }
    }

    /// <summary>
    /// For a rootType item, the namespace prefix and its dot, 14 characters, are dropped from path.
    /// The last segment of path is swapped for oldName to get the old path, and every class equal
    /// to it or nested under it gets that prefix replaced. For example, oldName B and path A.C turn
    /// A.B and A.B.X into A.C and A.C.X, and ClassRenamed fires once per rewritten path.
    /// </summary>
    public void RenameClass( string oldName, string newName, string path ) {
      if( ( Name == "rootType" ) && path.StartsWith( "DrabeTix.Data" ) ) {
        path = path.Substring( 14 );
      }
      string theOldName = oldName;
      if( path.Contains( "." ) ) {
        theOldName = path.Substring( 0, path.LastIndexOf( "." ) ) + "." + oldName;
      }
      for( int i = 0; i < Classes.Count; i++ ) {
        string classPath = Classes[i];
        if( ( classPath == theOldName ) || classPath.StartsWith( theOldName + "." ) ) {
          Classes[i] = path + classPath.Substring( theOldName.Length );
          OnClassRenamed( Classes[i], classPath );
        }
      }
    }

    /// <summary>
    /// Removes the path and every path nested under it, and the dot in the prefix test keeps A.BC
    /// when removing A.B. The index steps back after each removal so the entry that moved into slot
    /// i is checked, and ClassRemoved fires once per removed path.
    /// </summary>
    public void RemoveClass( string path ) {
      if( ( Name == "rootType" ) && path.StartsWith( "DrabeTix.Data" ) ) {
        path = path.Substring( 14 );
      }
      for( int i = 0; i < Classes.Count; i++ ) {
        string classPath = Classes[i];
        if( ( classPath == path ) || classPath.StartsWith( path + "." ) ) {
          Classes.RemoveAt( i );
          OnClassRemoved( classPath );
          i--;
        }
      }
    }

    /// <summary>
    /// The new path comes first, matching this namespace's ClassEventArgs constructor.
    /// </summary>
    public void OnClassRenamed( string newPath, string oldPath ) {
      ClassEventArgs e = new ClassEventArgs( newPath, oldPath );
      if( ClassRenamed != null ) {
        ClassRenamed( this, e );
      }
    }

    public void OnClassRemoved( string classPath ) {
      ClassEventArgs e = new ClassEventArgs( classPath );
      if( ClassRemoved != null ) {
        ClassRemoved( this, e );
      }
    }

    public void OnClassAdded( string classPath ) {
      ClassEventArgs e = new ClassEventArgs( classPath );
      if( ClassAdded != null ) {
        ClassAdded( this, e );
      }
    }

    /// <summary>
    /// Applies the same rootType prefix stripping as RenameClass and RemoveClass. A duplicate path
    /// is ignored and raises no event.
    /// </summary>
    public void AddClass( string path ) {
      if( ( Name == "rootType" ) && path.StartsWith( "DrabeTix.Data" ) ) {
        path = path.Substring( 14 );
      }
      if( !Classes.Contains( path ) ) {
        Classes.Add( path );
        OnClassAdded( path );
      }
    }
  }

  /// <summary>
  /// Path and NewPath both return the first argument, and the single-argument form leaves OldPath
  /// null.
  /// </summary>
  public class ClassEventArgs : EventArgs {
    private string path;
    private string oldPath;

    public ClassEventArgs( string path ) {
      this.path = path;
    }

    public ClassEventArgs( string newPath, string oldPath ) {
      this.path = newPath;
      this.oldPath = oldPath;
    }

    public string Path {
      get { return path; }
    }

    public string OldPath {
      get { return oldPath; }
    }

    public string NewPath {
      get { return path; }
    }
  }

  class SchemaItemDebugView {
    private SchemaItem schemaItem;

    public SchemaItemDebugView( SchemaItem schemaItem ) {
      this.schemaItem = schemaItem;
    }

    /// <summary>
    /// Children's names in collection order, for the debugger view.
    /// </summary>
    public string[] Items {
      get {
        string[] res = new string[schemaItem.Children.Count];
        for( int i = 0; i < schemaItem.Children.Count; i++ ) {
          res[i] = schemaItem.Children[i].Name;
        }
        return res;
      }
    }
  }
}
