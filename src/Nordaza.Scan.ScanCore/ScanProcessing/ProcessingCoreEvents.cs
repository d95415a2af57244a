/*
 * Delegate for ProcessingCore.ProfileChanged, carrying only the sender as an object.
 */
namespace Nordaza.Scan.ScanProcessing
{
		public delegate void ProfileChangedEventHandler( object sender );
}
