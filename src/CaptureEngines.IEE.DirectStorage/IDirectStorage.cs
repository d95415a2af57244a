using System.Collections.Generic;

namespace CaptureEngines.IEE.DirectStorage
{
    /// <summary>
    /// Platform Agnostic Interface for IEE DirectStorage
    /// </summary>
    public interface IDirectStorage
    {
        #region Profiles
        /// <summary>
        /// Allows the user to create a profile for a subscription.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription to which a profile should be created.</param>
        /// <param name="profileId">ID of the Filter</param>
        /// <param name="data">Filter data to be stored.</param>
        void CreateProfile(string subscriptionId, string profileId, byte[] data);

        /// <summary>
        /// Allows the user to delete a profile.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription to which a profile should be deleted.</param>
        /// <param name="profileId">ID of the Filter</param>
        void DeleteProfile(string subscriptionId, string profileId);

        /// <summary>
        /// Allows the user to change an existing profiles data.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription to which a profile should be altered.</param>
        /// <param name="profileId">ID of the Filter</param>
        /// <param name="data">Filter data to be stored.</param>
        void AlterProfile(string subscriptionId, string profileId, byte[] data);

        /// <summary>
        /// Allows a user to get all profileIDs.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <returns>
        /// List containing all profiles in a subscription
        /// </returns>
        List<string> GetAllProfileIDs(string subscriptionId);

        /// <summary>
        /// Allows the user to get a profile's data.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="profileId">ID of the Filter</param>
        /// <returns>
        /// Profile data.
        /// </returns>
        byte[] GetProfileData(string subscriptionId, string profileId);

        #endregion

        #region TempData
        /// <summary>
        /// Get temp data based on elementIds.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="sessionId"> Session ID to which the current temp data belongs to.</param>
        /// <param name="elementIds">Array of element IDs for which temp data should be retrieved.</param>
        /// <returns>temp data.</returns>
        KeyValues GetTempData(string subscriptionId, string sessionId, List<string> elementIds);

        /// <summary>
        /// Set the temp data to temp datastore.
        /// </summary>
        /// <param name="keyValues">Object which has both key and values of data.</param>
        /// <param name="sessionId">Session ID to which the current temp data belongs to.</param>
        /// <param name="subscriptionId">Id of the subscription.</param>
        void SetTempData(string subscriptionId, string sessionId, KeyValues keyValues);

        /// <summary>
        /// Deletes session based data.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="sessionId">Session ID to which the current temp data belongs to.</param>
        void DeleteTempData(string subscriptionId, string sessionId);
        #endregion

        #region Models
        /// <summary>
        /// Create the model based on subscription and profile id.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="profileId">Id of the profile to which a specific model belongs to.</param>
        /// <param name="modelId">Id of the model to be stored.</param>
        void CreateModel(string subscriptionId, string profileId, string modelId);

        /// <summary>
        /// Delete the model.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="profileId">Id of the profile to which a specific model belongs to.</param>
        void DeleteAllModels(string subscriptionId, string profileId);

        /// <summary>
        /// Set the model data.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="profileId">Id of the profile to which a specific model belongs to.</param>
        /// <param name="values">Model data to be stored.</param>
        void SetModelData(string subscriptionId, string profileId, KeyValues values);

        /// <summary>
        /// Get the model data based on given model IDs.
        /// </summary>
        /// <param name="subscriptionId">Id of the subscription.</param>
        /// <param name="profileId">Id of the profile to which a specific model belongs to.</param>
        /// <param name="modelIds">Array of model Ids.</param>
        /// <returns>Model data.</returns>
        KeyValues GetModelData(string subscriptionId, string profileId, List<string> modelIds);

        /// <summary>
        /// Get SnapShot Data
        /// </summary>
        /// <param name="subscriptionId">Subscription Id</param>
        /// <param name="profileId">Profile Id</param>
        /// <param name="modelIds">Model Ids</param>
        /// <returns>Updated Snapshot after getdata</returns>
        List<SnapshotData> GetSnapshotData(string subscriptionId, string profileId, List<string> modelIds);

        /// <summary>
        /// Gets snapshot  from specific subscription and profile
        /// </summary>
        /// <param name="subscriptionId">ScubscriptionId</param>
        /// <param name="profileId">ProfileId</param>
        /// <returns>Retruns BitVector and Snapshot Version</returns>
        SnapshotInfo GetSnapshotInfo(string subscriptionId, string profileId);

        /// <summary>
        /// Set Snapshot data into Snapshot table
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription.</param>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="snapshotDatas">Snapshot data</param>
        void SetSnapShotData(string subscriptionId, string profileId, List<SnapshotData> snapshotDatas);
        #endregion

        #region Layouts

        /// <summary>
        /// Allows the user to store a list of layouts.
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription.</param>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="layoutWithTrigrams">Contains  LayoutClass and all LayoutId with trigrams for a layout class. </param>
        void CreateLayouts(string subscriptionId, string profileId, List<LayoutWithTrigrams> layoutWithTrigrams);

        /// <summary>
        /// Allows the user to store a single layout.
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription.</param>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="layoutId">Layout identifier</param>
        /// <param name="layoutClass">Layout class</param>
        /// <param name="trigrams">List of trigrams.</param>
        void CreateLayout(string subscriptionId, string profileId, string layoutId, string layoutClass, List<ulong> trigrams);

        /// <summary>
        /// Gets layout ids and trigrams for given layout ids.
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription</param>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="layoutIds">List of layout identifiers</param>
        /// <returns>List of layout ids and trigrams grouped by layout class.</returns>
        List<LayoutWithTrigrams> GetLayouts(string subscriptionId, string profileId, List<string> layoutIds);

        /// <summary>
        /// Find the layout candidates based on the trigrams.
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription.</param>
        /// <param name="profileId">ID of the profile</param>
        /// <param name="layoutClass">The layout class</param>
        /// <param name="trigramList">Trigram list.</param>
        /// <returns>List of scored layout candidates.</returns>
        List<LayoutCandidate> SearchLayout(string subscriptionId, string profileId, string layoutClass, ulong[] trigramList);
        #endregion
    }
}
