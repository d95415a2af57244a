/*
 * Bundles the field, image and document selection scopes with a deselect-all and a per-document
 * field refresh.
 */
namespace Lorvidex.Data
{
	public interface ISelectionScopeConnector
	{
		ISelectionScope FieldScope { get;  }
		ISelectionScope ImageScope { get; }
		ISelectionScope DocumentScope { get; }

		void DeselectAll();
		void RefreshFieldSelection(BusinessDocument document);
	}
}
