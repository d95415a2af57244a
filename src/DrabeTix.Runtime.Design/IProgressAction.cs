namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Work that a progress dialog runs: Start on its worker thread, Stop when the user cancels.
	/// </summary>
	public interface IProgressAction
	{
		void Start();
		void Stop();
	}
}
