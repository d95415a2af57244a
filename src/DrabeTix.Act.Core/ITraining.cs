/*
 * Declares training operations: starting and finishing, adding categories and documents
 * (optionally checking for doublets), moving or removing documents, removing categories, and
 * PreventClassifierOverflow.
 */
namespace DrabeTix.Act.Core
{
	public interface ITraining
	{
		void StartTraining();
		int AddCategory(string categoryName);
		int AddDocument(string categoryName, string documentName, string content);
		int AddDocument(string categoryName, string documentName, ClassificationInput classificationInput, bool checkForDoublets = false);
		void FinishTraining();
		void ModifyDocument(string documentName, string newCategoryName);
		void RemoveDocument(string documentName);
		void RemoveCategory(string categoryName);
		void PreventClassifierOverflow();
	}
}
