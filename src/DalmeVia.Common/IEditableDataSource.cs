/*
 * Declares how an editable data source adds and removes fields, groups and Bob functions.
 */
namespace DalmeVia.Common
{
	public interface IEditableDataSource
	{
		DataSourceField AddField();

        DataSourceField AddField(DataSourceField parent);

        DataSourceGroup AddGroup();

        DataSourceGroup AddBobFunction();

        string InsertBobFunction(DataSourceField dsg);

        void RemoveField(DataSourceField field);
	}
}
