namespace BELRAVEL
{
    /// <summary>
    /// PageActivatedEventHandler description
    /// </summary>
    public delegate void PageActivatedEventHandler(IController sender, IPageActivatedEventArgs e);
}
