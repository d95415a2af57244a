/*
 * Names the two ways an archiving call picks the document it sends.
 */
namespace Nordaza.Scan.Extension.SC2SAP
{
	public enum ArchivingSelectionEnum
	{
		/// <summary>
		/// Chosen by SendDoc2DPEx and SendDoc2DPExCfg when a_StartFrom is 0: the first document in
		/// the whole stock.
		/// </summary>
		AllFromTop,
		CurrentDocument
	}
}
