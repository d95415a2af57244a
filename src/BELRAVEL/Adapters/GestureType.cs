namespace BELRAVEL.Adapters
{
	/// <summary>
	/// GestureType description
	/// </summary>
	public enum GestureType
	{
        /// <summary>
        /// Left
        /// </summary>
        Left,
        /// <summary>
        /// Up
        /// </summary>
        Up,
        /// <summary>
        /// Right
        /// </summary>
        Right,
        /// <summary>
        /// Down
        /// </summary>
        Down
	}
}
