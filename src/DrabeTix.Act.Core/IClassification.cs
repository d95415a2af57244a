/*
 * Declares classification of an input, optionally with settings, and leave-one-out classification
 * of a trained document chosen by name or id. NoOfDocuments exposes a document count.
 */
namespace DrabeTix.Act.Core
{
	public interface IClassification
	{
		DocumentResult ClassifyText(ClassificationInput classificationInput);
		DocumentResult ClassifyText(ClassificationInput classificationInput, ClassifySettings settings);
		DocumentResult ClassifyTextLeaveOneOut(string documentName);
		DocumentResult ClassifyTextLeaveOneOut(string documentName, ClassifySettings settings);
		DocumentResult ClassifyTextLeaveOneOut(int docId, ClassifySettings settings);
		int NoOfDocuments { get; }
	}
}
