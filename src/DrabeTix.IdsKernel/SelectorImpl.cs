using System;
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class SelectorImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.ISelector
	{
		#region ISelector Member
		/**
		 * <summary>
		 * Generiert WorkItems.
		 * </summary>
		 * 
		 * <param name="Results"> Ergebnisliste der Selection </param>
		 * <param name="Source"> Datenquelle </param>
		 * <param name="pageNo"> Seitennummer (0-Basierend) </param>
		 */
		public virtual void createWorkItems(INode Results, string Source, int pageNo) {
			// The page number is added as five zero-padded digits, e.g. source "scan" with page 12
			// becomes "scan:00012".
			int page = pageNo;
			Source = String.Format("{0}:{1}", Source, page.ToString("D5"));
			createWorkItems(Results, Source);
		}

		#endregion
		public SelectorImpl() { }
	}
} 
