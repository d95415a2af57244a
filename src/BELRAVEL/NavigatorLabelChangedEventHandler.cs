namespace BELRAVEL
{
	/// <summary>
    /// NavigatorLabelChangedEventHandler description
	/// </summary>
    public delegate void NavigatorLabelChangedEventHandler(INavigatorLabel sender, INavigatorLabelChangedEventArgs e);
}
