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
        // a free application slot of the project models
        Deleted,
        // a disabled business model (a lookup group without its table)
        Disabled
    }
}
