namespace DalmeVia.Common
{
    /// <summary>
    /// Marks the settings object of a data source (what a data source's Settings holds).
    /// </summary>
    public interface IDataSourceSettings
    {
    }

    /// <summary>
    /// The settings page of a data source (DataSource.GetUi): it edits the data source's settings.
    /// </summary>
    public interface IDataSourceControl
    {
        object DataSourceSettings { get; set; }
    }
}
