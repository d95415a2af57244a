/*
 * Defines a COM-visible indexing setup. Initialize takes an untyped control object, a config node
 * and the persistent stock, and SaveChanges takes no arguments. GetAttributes returns names for a
 * node, and Validate passes its message back by reference.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("E3547CE5-975B-4F88-92F0-007D4D9C34F9")]
	public interface IIndexingConfigurator
	{
		void Initialize(object indexingControl, IConfigNode node, IPersistentStock persistentStock);

		void SaveChanges();

		string[] GetAttributes(IConfigNode node);

		bool Validate(ref string message);
	}
}
