using System.ComponentModel;
using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{

/// <summary>
/// A normalization definition: its modules, each with the tasks that normalize target fields.
/// </summary>
public class Normalization : NormalizationBase
{
    private NormModuleList modules = new NormModuleList();

    [XmlArrayItem("Module")]
    public NormModuleList Modules { get { return this.modules; } set { this.modules = value; } }

    /// <summary>
    /// Also gives each module this normalization and each task the sequence its SequenceId names.
    /// </summary>
    public override void HandleReferences(bool addActions)
    {
        base.HandleReferences(addActions);
        foreach (NormModule module in modules)
        {
            module.Normalization = this;
            foreach (NormTask task in module.Tasks)
            {
                task.Module = module;
                foreach (NormSequence sequence in Sequences)
                {
                    if (sequence.Id == task.SequenceId)
                        task.Sequence = sequence;
                }
            }
        }
    }
}

/// <summary>
/// The modules of a normalization; a module's name is its key.
/// </summary>
public class NormModuleList : BindingList<NormModule>
{
    /// <summary>
    /// Nothing when no module has the name. Setting replaces the module of that name, or adds it.
    /// </summary>
    public NormModule this[string name]
    {
        get
        {
            foreach (NormModule module in this)
            {
                if (module.Name == name)
                    return module;
            }
            return null;
        }
        set
        {
            NormModule existing = this[name];
            if (existing == null)
                Add(value);
            else
                this[IndexOf(existing)] = value;
        }
    }

    /// <summary>
    /// The first of baseName + start, baseName + (start + 1), ... that no module bears; a null
    /// baseName stands for "Module", so a new normalization's first module is "Module1".
    /// </summary>
    public string GetUniqueName(string baseName, int start)
    {
        string prefix = baseName ?? "Module";
        for (int i = start; ; i++)
        {
            string name = prefix + i;
            if (this[name] == null)
                return name;
        }
    }
}

/// <summary>
/// One task of a module: the target fields that the module normalizes.
/// </summary>
public class NormTask
{
    private NormModule module;
    private BindingList<NormTarget> targets = new BindingList<NormTarget>();
    private NormSequence sequence;
    private string sequenceId;

    public NormTask()
    {
    }

    public NormTask(NormModule module)
    {
        this.module = module;
    }

    /// <summary>
    /// The task joins the module's Tasks.
    /// </summary>
    public NormTask(NormModule module, NormSequence sequence)
        : this(module)
    {
        this.sequence = sequence;
        module.Tasks.Add(this);
    }

    /// <summary>
    /// The sequence that normalizes the targets; in XML it is named by SequenceId.
    /// </summary>
    [XmlIgnore]
    public NormSequence Sequence { get { return this.sequence; } set { this.sequence = value; } }

    /// <summary>
    /// A task is named by its sequence.
    /// </summary>
    [XmlIgnore]
    public string Name { get { return sequence != null ? sequence.Name : null; } }

    [XmlAttribute]
    public string SequenceId { get { return sequence != null ? sequence.Id : sequenceId; } set { sequenceId = value; } }

    /// <summary>
    /// Kept out of XML; the module that holds the task in its Tasks.
    /// </summary>
    [XmlIgnore]
    public NormModule Module { get { return this.module; } set { this.module = value; } }

    [XmlArrayItem("Target")]
    public BindingList<NormTarget> Targets { get { return this.targets; } set { this.targets = value; } }
}

/// <summary>
/// The tasks of a module; changes to the list reach the module as ListChanged.
/// </summary>
public class NormTaskList : BindingList<NormTask>
{
}
}
