namespace DrabeTix.Ide
{
	/// <summary>
	/// CancelEventArgs lets the receiver of Close cancel the close.
	/// </summary>
	public interface ICore
	{
    void Close(System.ComponentModel.CancelEventArgs e);
	}

  /// <summary>
  /// Defines the role of an object that is an 
  /// extension that provides root level process.
  /// </summary>
  public interface ICoreExtension
  {
    void StartUp(ICore host);
    bool RequestShutDown();
    void ShutDown();
  }
}
