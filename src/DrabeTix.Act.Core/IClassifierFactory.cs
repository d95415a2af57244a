/*
 * Hands out the training, classification, base, persistence and internal interfaces.
 */
namespace DrabeTix.Act.Core
{
	public interface IClassifierFactory
	{
		ITraining GetTrainingInterface();
		IClassification GetClassificationInterface();
		IBase GetBaseInterface();
		IPersistence GetPersistenceInterface();
		IInternal GetInternalInterface();
	}
}
