/*
 * Adapts the IDE workbench to the ACT design workbench interface. Editors added through AddEditor
 * are mapped by name to a key built from sitemap and module, and settings controls are stored
 * under that same key. When the IDE activates a mapped editor, its settings control is published
 * on the ResourceSelected topic, and deactivation publishes null. Closing a mapped editor raises
 * EditorClosed with the sitemap and module split back out of the key. UnregisterSitemap drops both
 * kinds of entry for one sitemap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Ide;
using DWB = DrabeTix.Ide.Plugins.Workbench;
using DWBACT = DrabeTix.Act.Design;

namespace DrabeTix.Modules.Act.Design
{
  public class WorkbenchAdapter : DWBACT.IWorkbench
  {
    #region Fields
    /// <summary>
    /// The encapsulated IDE workbench interface.
    /// </summary>
    private DWB.IWorkbench workbench;

    /// <summary>
    /// The registered settings controls.
    /// </summary>
    private Dictionary<string, UserControl> settingsControls = new Dictionary<string, UserControl>();
    /// <summary>
    /// Maps an editor name to its "ACT\sitemap\module" key, so several editors can share one
    /// settings control.
    /// </summary>
    private Dictionary<string, string> editorMapping = new Dictionary<string, string>();
    #endregion Fields

    #region Construction
    /// <summary>
    /// Registering with EventBroker makes the ResourceSelected publication reach its topic
    /// subscribers.
    /// </summary>
    public WorkbenchAdapter(DWB.IWorkbench workbench)
    {
      this.workbench = workbench;
      this.workbench.EditorActivated += new DWB.EditorEventHandler(workbench_EditorActivated);
      this.workbench.EditorDeactivated += new DWB.EditorEventHandler(workbench_EditorDeactivated);
      workbench.EditorClosing += new DWB.CancelableEditorEventHandler(workbench_EditorClosing);
      EventBroker.Instance.Register(this);
    }
    #endregion Construction

    #region Events
    [EventPublication("topic://ResourceSelected")]
    public event EventHandler<DataEventArgs<object>> ResourceSelected;

    public void OnResourceSelected(object o)
    {
      if (ResourceSelected != null)
        ResourceSelected(this, new DataEventArgs<object>(o, "topic://ResourceSelected"));
    }
    #endregion Events

    #region Public
    /// <summary>
    /// For example, sitemap "Main" and module "Orders" give "ACT\Main\Orders". Splitting on the
    /// backslash then puts the sitemap at index 1 and the module at index 2, which
    /// UnregisterSitemap and the closing handler rely on.
    /// </summary>
    private string KeyName(string sitemapName, string moduleName)
    {
      return "ACT\\" + sitemapName + "\\" + moduleName;
    }
    /// <summary>
    /// A second registration for the same sitemap and module replaces the earlier control. The
    /// lookup happens at activation time, so the newest control is the one published.
    /// </summary>
    public void RegisterSettings(string sitemapName, string moduleName, UserControl settingsControl)
    {
      string key = KeyName(sitemapName, moduleName);
      if (editorMapping.ContainsKey(key))
      {
        settingsControls[key] = settingsControl;
      }
      else if (settingsControls.ContainsKey(key))
      {
        settingsControls[key] = settingsControl;
      }
      else
        settingsControls.Add(key, settingsControl);
    }

    private void RegisterEditor(string name, string sitemapName, string moduleName)
    {
      string key = KeyName(sitemapName, moduleName);
      if (editorMapping.ContainsKey(name))
      {
        editorMapping[name] = key;
      }
      else
        editorMapping.Add(name, key);
    }

    public void UnregisterSitemap(string sitemapName)
    {
      List<string> removerList = new List<string>();
      foreach (string s in settingsControls.Keys)
      {
        string[] entries = s.Split('\\');
        if (entries.Length > 1 && entries[1] == sitemapName)
          removerList.Add(s);
      }
      // Removal is deferred to this second loop because a Dictionary cannot be changed while its
      // keys are being enumerated.
      foreach (string s in removerList)
      {
        settingsControls.Remove(s);
      }

      removerList = new List<string>();
      foreach (var pair in editorMapping)
      {
        string[] entries = pair.Value.Split('\\');
        if (entries.Length > 1 && entries[1] == sitemapName)
          removerList.Add(pair.Key);
      }

      foreach (string s in removerList)
      {
        editorMapping.Remove(s);
      }
    }
    #endregion Public

    #region Private
    private void workbench_EditorActivated(object sender, DWB.EditorEventArgs e)
    {
      if (!editorMapping.ContainsKey(e.EditorName))
        return;
      string key = editorMapping[e.EditorName];
      if (!settingsControls.ContainsKey(key))
        return;

      // The UserControl itself is the published data.
      OnResourceSelected(settingsControls[key]);
    }

    private void workbench_EditorDeactivated(object sender, DWB.EditorEventArgs e)
    {
      if (!editorMapping.ContainsKey(e.EditorName))
        return;
      // Null is published for any mapped editor, even one whose settings control was never
      // registered.
      OnResourceSelected(null);
    }

    private void workbench_EditorClosing(object sender, DWB.CancelableEditorEventArgs e)
    {
      // EditorClosed is raised only if it has subscribers and the name is mapped. The IDE close is
      // never cancelled here.
      if (EditorClosed != null && editorMapping.ContainsKey(e.EditorName))
      {
        DWBACT.EditorEventArgs args = new DWBACT.EditorEventArgs();
        args.EditorName = e.EditorName;
        string[] entries = editorMapping[e.EditorName].Split('\\');
        if (entries[0] != "ACT")
          return;

        args.SitemapName = entries[1];
        args.ModuleName = entries[2];
        EditorClosed(sender, args);
      }
    }

    #endregion Private
    #region DWB.IWorkbench Member
    public void AddEditor(System.Windows.Forms.Control control, string name, string sitemapName, string moduleName, object image)
    {
      // The name is mapped before the IDE receives the editor.
      RegisterEditor(name, sitemapName, moduleName);
      this.workbench.AddEditor(control, name, image);
    }
    public void RemoveEditor(string name)
    {
      // The editorMapping entry stays in place. Entries are removed only by UnregisterSitemap.
      this.workbench.RemoveEditor(name);
    }

    public event EventHandler<DWBACT.EditorEventArgs> EditorClosed;

    #endregion
  }
}
