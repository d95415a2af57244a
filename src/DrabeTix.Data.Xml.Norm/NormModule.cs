/*
 * Describes a normalization module with a name, a GUID Id, a deactivated flag and a task list,
 * with Name and Id serialized as XML attributes. Setters raise PropertyChanged only on change, and
 * edits inside the task list are forwarded as a Tasks change.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System;

namespace DrabeTix.Data.Xml.Norm
{

/// <summary>
/// A normalization module description.
/// </summary>
public class NormModule : INotifyPropertyChanged
{
    private Normalization norm;
    private bool deactivated;
    private string name;
    private NormTaskList tasks = new NormTaskList();
    private Guid guid = Guid.NewGuid();

    public NormModule()
    {
        // Until a name is given, the GUID string serves as the name.
        name = guid.ToString();
        tasks.ListChanged += new ListChangedEventHandler(tasks_ListChanged);
    }
    public NormModule(string name) : this()
    {
        this.name = name;
    }
    public NormModule(Normalization norm) : this()
    {
        this.norm = norm;
        this.name = norm.Modules.GetUniqueName(null, 1);
        // The module adds itself to the owner's Modules collection, so it must not be added again
        // by the caller.
        this.norm.Modules.Add(this);
    }
    public NormModule(Normalization norm, string name)
        : this(norm)
    {
        this.norm = norm;
        // The module is already in the collection under the generated name when this name replaces
        // it.
        this.name = name;
    }

    [XmlAttribute]
    public string Name { get { return name; } set { if (this.name != value) { this.name = value; OnPropertyChanged("Name"); } } }

    [XmlAttribute]
    public string Id { get { return guid.ToString(); } set { if (this.guid.ToString() != value) { this.guid = new Guid(value); OnPropertyChanged("Id"); } } }


    public bool Deactivated { get { return this.deactivated; } set { if (deactivated != value) { deactivated = value; OnPropertyChanged("Deactivated"); } } }

    [XmlIgnore]
    public Normalization Normalization { get { return this.norm; } set { this.norm = value; } }


    /// <summary>
    /// The handler moves from the old list to the new one, so later edits to the old list no longer
    /// raise Tasks.
    /// </summary>
    public NormTaskList Tasks { get { return this.tasks; } set { if ((object)this.tasks != (object)value) { if (tasks != null) { this.tasks.ListChanged -= new ListChangedEventHandler(tasks_ListChanged); } this.tasks = value; this.tasks.ListChanged += new ListChangedEventHandler(tasks_ListChanged); } } }

    private void tasks_ListChanged(object sender, ListChangedEventArgs e)
    {
        OnPropertyChanged("Tasks");
    }

    public void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    public event PropertyChangedEventHandler PropertyChanged;
}
}
