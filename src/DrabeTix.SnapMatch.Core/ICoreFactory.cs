namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Factory to create all <see href="IMatch_Core"> core match component</see> interface instances .
	/// </summary>
	public interface ICoreFactory
	{
		/// <summary>
		/// Gets instance of <see cref="IInitialization">training interface</see>.
		/// </summary>
		/// <returns><see cref="IInitialization">Training interface</see></returns>
		IInitialization GetInitializationInterface();

		/// <summary>
		/// Gets instance of <see cref="IRun">run interface</see>.
		/// </summary>
		/// <returns><see cref="IRun">Run Interface</see></returns>
		IRun GetRunInterface();

		/// <summary>
		/// Gets instance of <see cref="IPersistence">persitence interface</see>.
		/// </summary>
		/// <returns><see cref="IPersistence">Persistence interface</see></returns>
		IPersistence GetPersistenceInterface();

		/// <summary>
		/// Gets instance of <see cref="IDocumentsAdaption">documents adaption interface</see>.
		/// </summary>
		/// <returns><see cref="IDocumentsAdaption">Documents adaption interface</see></returns>
		IDocumentsAdaption GetDocumentsAdaptionInterface();

		/// <summary>
		/// Gets the duplicate detection interface
		/// </summary>
		IDuplicatesDetection GetDuplicatesDetectionInterface();
	}
}
