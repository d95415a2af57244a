/*
 * Process-wide counter, seeded with the current clock ticks, that hands out increasing long IDs.
 */
using System;

namespace Nordaza.Scan.DocumentModel
{
	internal class UniqueIDGenerator
	{
		// Private class fields.
		static Int64 m_uniqueID = DateTime.Now.Ticks;

		// Private constructor
		private UniqueIDGenerator()
		{
		}

		public static long NewID
		{
			// Post-increment, so the first read returns the seed itself and each later read
			// returns one more.
			get {	return m_uniqueID ++; }
		}
	}
}
