namespace BELRAVEL.Adapters
{
	/// <summary>
	/// GestureEventHandler description
	/// </summary>
	public delegate void GestureEventHandler(object sender, GestureEventArgs e);
}
