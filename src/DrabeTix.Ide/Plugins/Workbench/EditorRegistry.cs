/*
 * Keeps a list of editor descriptors gathered from plugin manifests and finds editors for a
 * resource by matching its interfaces. The constructor reads the registrations once. Lookups then
 * compare each descriptor's resource string with the full names of the interfaces that the
 * resource's runtime type implements.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Ide.Plugins.Workbench
{
  public class EditorRegistry
  {
    private ArrayList      editorDescriptions;
    private ITrace trace;

    public EditorRegistry()
    {
      trace = TraceManager.GetTracer(GetType());
      editorDescriptions = new ArrayList();

      foreach ( IManifest m in Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide.Plugins.Workbench.DefaultWorkbench", "IEditorExtension") )
      {
        foreach ( XmlNode n in m.GetExtension("DrabeTix.Ide.Plugins.Workbench.DefaultWorkbench", "IEditorExtension").Configuration.SelectNodes("resource_registration") )
        {
          // The editor string is the plugin name and the resource string is the resource
          // attribute; a node without that attribute makes GetNamedItem return null and this line
          // throw.
          IEditorDescriptor descr = new EditorDescriptor(m.PluginName, n.Attributes.GetNamedItem("resource").Value);
          addEditorDescriptor(descr);
        }
      }
    }

    /// <summary>
    /// Returns the first match in registration order. For example, a resource implementing IFoo
    /// matches a descriptor whose string is IFoo's namespace-qualified name. If nothing matches, it
    /// throws.
    /// </summary>
    public IEditorDescriptor getEditor(IResource res)
    {
      IEditorDescriptor result = null;
            
      foreach(IEditorDescriptor d in editorDescriptions)
      {
        foreach(Type t in res.GetType().GetInterfaces())
        {
          if(t.ToString().Equals(d.ResourceTypeString))
          {
            result = d;
            return result;
          }
        }
      }
      throw new Exception("No editor registred in EditorRegistry for this resource.");
    }

    public ArrayList getEditors(IResource res) 
    {
        ArrayList result = new ArrayList();
        foreach(IEditorDescriptor d in editorDescriptions) 
        {
            foreach(Type t in res.GetType().GetInterfaces()) 
            {
                // The break adds each descriptor at most once; a resource with no match gives an
                // empty list.
                if(t.ToString().Equals(d.ResourceTypeString)) 
                {
                    result.Add(d);
                    break;
                }
            }
        }
      return result;
    }

    private void addEditorDescriptor(IEditorDescriptor descriptor)
    {
      editorDescriptions.Add(descriptor);
    }
  }
}  
