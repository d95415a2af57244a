namespace DrabeTix.Art.Repository.Engine
{
  /// <summary>
  /// Repository connection settings
  /// </summary>
  public class RepositoryEngineSettings
  {
    private Settings connection;
    /// <summary>
    /// Fulltexts are written by default.
    /// </summary>
    private bool addFulltexts = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryEngineSettings"/> class.
    /// </summary>
    public RepositoryEngineSettings()
    {
      // The parameterless constructor always starts with a fresh Settings, so Connection is never
      // null there.
      connection = new Settings();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryEngineSettings"/> class.
    /// </summary>
    /// <param name="connection">The connection settings.</param>
    public RepositoryEngineSettings(Settings connection)
    {
      this.connection = connection;
    }

    /// <summary>
    /// Gets or sets the connection information.
    /// </summary>
    public Settings Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether fulltexts must be added to repository. (This will be ignored if document has no fulltexts)
    /// </summary>
    /// <value>
    /// <c>true</c> if fulltexts must be added to repository; otherwise, <c>false</c>.
    /// </value>
    public bool AddFulltexts
    {
      get { return addFulltexts; }
      set { addFulltexts = value; }
    }
  }
}
