/*
 * Pairs a format with the path of the file it relates to; both are fixed at construction.
 */
namespace BELRAVEL.Data.Xml.Configuration.Format
{
	public class RepositoryError
	{
		private readonly IFormat format;
		private readonly string file;

		public RepositoryError(IFormat format, string file)
		{
			this.format = format;
			this.file = file;
		}

		public IFormat Format
		{
			get
			{
				return format;
			}
		}

		public string File
		{
			get
			{
				return file;
			}
		}
	}
}
