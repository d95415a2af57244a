namespace Lorvidex.Data
{
    /// <summary>
    /// Invalid is 0, so a default value reads as Invalid.
    /// </summary>
    public enum ViewModelState
    {
        Invalid=0,
        Working=1,
        Ready=2,
        WorkingError=3,
        Constructed,
        Loaded,
        Connected,
        None,
        // the project models' names: a free application slot, one being prepared, and one whose
        // preparation failed
        Deleted,
        Preparing = Working,
        Error = WorkingError,
        // the business models' names: created, being built or busy, and ready to be worked on; a
        // disabled model (a lookup group without its table) is a state of its own
        Created = Constructed,
        Construction = Working,
        Initializing = Working,
        Busy = Working,
        Operable = Ready,
        Normal = Ready,
        Disabled
    }
}
