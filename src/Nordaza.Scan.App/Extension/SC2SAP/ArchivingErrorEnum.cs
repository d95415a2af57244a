namespace Nordaza.Scan.Extension.SC2SAP
{
	/// <summary>The outcome of an archiving request, reported to the leading application as its number.</summary>
	public enum ArchivingErrorEnum
	{
		NO_ERROR = 0,
		NO_PAGES_TO_SEND = 1,
		TARGET_OR_COPY_IO_ERROR = 2,
		SEND_MODULE_ERROR = 3
	}
}
