/*
 * Pairs a data type with a file name to describe a repository error; both values are set once in
 * the constructor and exposed read-only.
 */
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	/// <summary>
	/// describes a repository error
	/// </summary>
	public class RepositoryError
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "datatype")]
        public RepositoryError(IDataType datatype, string file)
        {
			this.DataType = datatype;
            this.@file = file;
        }

		public IDataType DataType { get; }

		private readonly string file;
        public string File
        {
            get { return this.file; }
        }
	}
}
