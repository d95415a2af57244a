using System;
using System.Collections.Generic;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// LLAPI Records Management (RM) class + all APIs.
	/// </summary>
	public class LapiRecordsManagement : LLSessionHolder
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">Other LLAPI classes use existing sessions.</param>
		public LapiRecordsManagement(LLSession session) : base(session)
		{
		}

		/// <summary>
		/// The RMGetClassificationRoot method is used to get a users root node value for classification.
		/// </summary>
		/// <returns>the LLAssoc is the Root level</returns>
		public LLAssoc GetClassificationRoot()
		{
			// The root comes back as a single assoc, not a record array, so the cast is to
			// LLAssoc.
			LLAssoc outputParameters = Session.Execute("RMGetClassificationRoot");
			return (LLAssoc)outputParameters["ROOT"];
		}

		/// <summary>
		/// The RMClassificationPickList method is used to populate the pick list used to select a classification.
		/// </summary>
		/// <param name="type">type of list ( 0 = Top, 1 = Yours, 2 = Mine Favorites )</param>
		/// <returns>list of classification categories</returns>
		public LLRecArray GetClassificationPickList(int type)
		{
			// The int type is passed through unchanged under the name "GroupPickList"; this
			// wrapper checks no range, so any value the server rejects surfaces from Execute.
			var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("GroupPickList", type) };
			LLAssoc outputParameters = Session.Execute("RMClassificationPickList", inputParameters);
			// Unlike GetClassificationChildren, a reply without "CLASSPICKLIST" is not turned into
			// an empty array, so the indexer or the cast fails.
			return (LLRecArray)outputParameters["CLASSPICKLIST"];
		}

		/// <summary>
		/// Returns the items added to &quot;Favorites&quot; in the Classification Maintenance screen
		/// </summary>
		/// <returns>A list of the assocs added as favorites</returns>
		public LLRecArray GetClassificationFavorites()
		{
			// Takes no input parameters; the favourites are whatever the session's user has
			// stored, and the reply key differs from the pick list key.
			LLAssoc outputParameters = Session.Execute("RMClassificationFavorites");
			return (LLRecArray)outputParameters["CLASSFAVORITES"];
		}

		/// <summary>
        /// Classify a document. Classification level requested will automatically be set to optional.
        /// Core Document (144) or Submittal (853) if classification is set to &quot;Optional&quot; or &quot;Required&quot;
		/// </summary>
		/// <param name="nodeId">node to classify</param>
		/// <param name="classificationId">which classification to apply</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void Classify(int nodeId, int classificationId)
		{
			// An empty assoc stands for "no additional info", so both short overloads send the
			// same request as the three-argument form with nothing extra.
			Classify(nodeId, classificationId, new LLAssoc());
		}

        /// <summary>
        /// Classify a document. Classification level requested will automatically be set to optional.
        /// Core Document (144) or Submittal (853) if classification is set to &quot;Optional&quot; or &quot;Required&quot;
        /// </summary>
        /// <param name="nodeId">node to classify</param>
        /// <param name="classificationId">which classification to apply</param>
        public void Classify(long nodeId, long classificationId)
        {
            // Same empty-assoc default as the int overload, so callers without extra parameters
            // still send an "AdditionalInfo" entry.
            Classify(nodeId, classificationId, new LLAssoc());
        }

        /// <summary>
        /// The RMClassify method is used to classify a container or document.
        /// </summary>
        /// <param name="nodeId">node which to classify</param>
        /// <param name="classificationId">which classification to apply</param>
        /// <param name="additionalInfo">actual classification parameters</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void Classify(int nodeId, int classificationId, LLAssoc additionalInfo)
        {
            // Widening int to long is lossless, so every obsolete int overload behaves exactly
            // like its long counterpart.
            Classify((long)nodeId, (long)classificationId, additionalInfo);
        }

        /// <summary>
        /// The RMClassify method is used to classify a container or document.
        /// </summary>
        /// <param name="nodeId">node which to classify</param>
        /// <param name="classificationId">which classification to apply</param>
        /// <param name="additionalInfo">actual classification parameters</param>
        public void Classify(long nodeId, long classificationId, LLAssoc additionalInfo)
        {
            // IDs are wrapped in LLInteger explicitly so the long values keep their width; plain
            // ints elsewhere go through the CreateKeyValuePair overloads directly.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ClassID", new LLInteger(classificationId)),
                LLDictionaryBase.CreateKeyValuePair("AdditionalInfo", additionalInfo)
            };
            // The reply is discarded; failure can only show up as whatever Execute itself raises.
            Session.Execute("RMClassify", inputParameters);
        }

        /// <summary>
        /// The RMGetClassificationChildren method is used to get the children of a specific classification node.
        /// </summary>
        /// <param name="nodeId">specific classification node</param>
        /// <returns>the LLAssoc if the children is Null then the node will have RMClassificationPickList to get its children</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray GetClassificationChildren(int nodeId)
        {
            return GetClassificationChildren((long)nodeId);
        }

        /// <summary>
        /// The RMGetClassificationChildren method is used to get the children of a specific classification node.
        /// </summary>
        /// <param name="nodeId">specific classification node</param>
        /// <returns>the LLAssoc if the children is Null then the node will have RMClassificationPickList to get its children</returns>
        public LLRecArray GetClassificationChildren(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            LLAssoc outputParameters = Session.Execute("RMGetClassificationChildren", inputParameters);
            // A node with no children may come back without a "CHILDREN" key at all, so an empty
            // array is returned and callers never see null for that case.
            if (!outputParameters.ContainsKey("CHILDREN"))
            {
                return new LLRecArray();
            }
            return (LLRecArray)outputParameters["CHILDREN"];
        }

		/// <summary>
		/// The RMGetClassifyInfo method gets classification information for a single node. This function is used primarily to
		/// get information about a classification to display to the user, including access information.
		/// </summary>
		/// <param name="nodeId"></param>
		/// <returns></returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public LLAssoc GetClassifyInfo(int nodeId)
		{
			return GetClassifyInfo((long)nodeId);
		}

        /// <summary>
        /// The RMGetClassifyInfo method gets classification information for a single node. This function is used primarily to
        /// get information about a classification to display to the user, including access information.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public LLAssoc GetClassifyInfo(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            LLAssoc outputParameters = Session.Execute("RMGetClassifyInfo", inputParameters);
            // GetValue is used here instead of the indexer and cast used by the list methods, so
            // how a missing key behaves depends on GetValue rather than on the indexer.
            return outputParameters.GetValue<LLAssoc>("CLASSIFYINFO");
        }

        /// <summary>
        /// Method that determines whether the user has the right to create a specific item in a specified parent or not.
        /// </summary>
        /// <param name="parentId">container to create new object</param>
        /// <param name="subType">type of new object - use GetNodeSubtypesForNodes</param>
        /// <returns></returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc GetCreateInfo(int parentId, int subType)
        {
            // Only parentId is widened; subType stays int in both overloads.
            return GetCreateInfo((long)parentId, subType);
        }

        /// <summary>
        /// Method that determines whether the user has the right to create a specific item in a specified parent or not.
        /// </summary>
        /// <param name="parentId">container to create new object</param>
        /// <param name="subType">type of new object - use GetNodeSubtypesForNodes</param>
        /// <returns></returns>
        public LLAssoc GetCreateInfo(long parentId, int subType)
        {
            // Parent ID goes as an LLInteger, while SubType is passed as a plain int value.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("ParentNodeID", new LLInteger(parentId)),
                                                                             LLDictionaryBase.CreateKeyValuePair("SubType", subType) };
            LLAssoc outputParameters = Session.Execute("RMGetCreateInfo", inputParameters);
            return outputParameters.GetValue<LLAssoc>("CREATEINFO");
        }

		/// <summary>
		/// The RMRemoveClassification method is used to fully remove a node from a classification.  Removing a node from 
		/// a classification it is classified in also removes it from the classification it was filed into, and moves it to the root 
		/// of its owner's Enterprise Workspace.  If a two-step process is desired, simply select a classification destination before removing.
		/// </summary>
		/// <param name="nodeId">node which to remove classification from</param>
		/// <param name="classificationIds">list of ids of the classifications</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void RemoveClassification(int nodeId, LLList classificationIds)
        {
            // The classification IDs are passed through as the caller's LLList without conversion
            // or checking; their element types are whatever the caller put in.
            RemoveClassification((long)nodeId, classificationIds);
        }

        /// <summary>
        /// The RMRemoveClassification method is used to fully remove a node from a classification.  Removing a node from 
        /// a classification it is classified in also removes it from the classification it was filed into, and moves it to the root 
        /// of its owner's Enterprise Workspace.  If a two-step process is desired, simply select a classification destination before removing.
        /// </summary>
        /// <param name="nodeId">node which to remove classification from</param>
        /// <param name="classificationIds">list of ids of the classifications</param>
        public void RemoveClassification(long nodeId, LLList classificationIds)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ClassID_list", classificationIds)
            };
            // Removal also moves the node, as the summary describes, so calling this twice may not
            // be a no-op on the server.
            Session.Execute("RMRemoveClassification", inputParameters);
        }

		/// <summary>
		/// The RMMarkOfficial method is used to mark an Enterprise workspace item or a single version of a 
		/// document as the official document. The Official status is optional and defined when the 
		/// document repository is configured.
		/// </summary>
		/// <param name="nodeId"></param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
		public void MarkOfficial(int nodeId)
		{
			// Widening cast only; the long overload sends the request.
			MarkOfficial((long)nodeId);
		}

        /// <summary>
        /// The RMMarkOfficial method is used to mark an Enterprise workspace item or a single version of a 
        /// document as the official document. The Official status is optional and defined when the 
        /// document repository is configured.
        /// </summary>
        /// <param name="nodeId"></param>
        public void MarkOfficial(long nodeId)
        {
            // Only the node ID is sent, so which version becomes official is decided by that ID
            // alone.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            Session.Execute("RMMarkOfficial", inputParameters);
        }

		/// <summary>
		/// The RMRemoveOfficial method is used to remove a node been Marked Official
		/// </summary>
		/// <param name="nodeId"></param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void RemoveOfficial(int nodeId)
		{
			// Widening cast only; the long overload sends the request.
			RemoveOfficial((long)nodeId);
		}

        /// <summary>
        /// The RMRemoveOfficial method is used to remove a node been Marked Official
        /// </summary>
        /// <param name="nodeId"></param>
        public void RemoveOfficial(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            Session.Execute("RMRemoveOfficial", inputParameters);
        }

        /// <summary>
        /// The RMGetHolds method returns the inactive (not applied) holds.
        /// </summary>
        /// <returns>list of holds</returns>
        public LLRecArray GetHolds()
        {
            // The flag is fixed to false, so this method can only ever list inactive holds; there
            // is no parameter to ask for active ones.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("bActive", false)   // false: inactive holds
            };
            LLAssoc outputParameters = Session.Execute("RMGetHolds", inputParameters);
            // Reads "ALLHOLDS", the same reply key as ListHolds even though the server call
            // differs.
            return (LLRecArray)outputParameters["ALLHOLDS"];
        }

		/// <summary>
		/// The RMApplyHold method is used to apply a hold to a container or document.
		/// </summary>
		/// <param name="nodeId">node to place under hold</param>
		/// <param name="holdId">id of hold to apply</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void ApplyHold(int nodeId, int holdId)
		{
			// Widening cast only; both IDs are converted before the long overload builds the
			// request.
			ApplyHold((long)nodeId, (long)holdId);
		}

        /// <summary>
        /// The RMApplyHold method is used to apply a hold to a container or document.
        /// </summary>
        /// <param name="nodeId">node to place under hold</param>
        /// <param name="holdId">id of hold to apply</param>
        public void ApplyHold(long nodeId, long holdId)
		{
			// Same NodeID/HoldID pair as RemoveHold; only the server call name differs.
			var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
			                      	{
			                      		LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
			                      		LLDictionaryBase.CreateKeyValuePair("HoldID", new LLInteger(holdId))
			                      	};
			Session.Execute("RMApplyHold", inputParameters);
		}

        /// <summary>
        /// The RMRemoveHold method is used to remove a hold
        /// </summary>
        /// <param name="nodeId">node to remove the hold from</param>
        /// <param name="holdId">id of hold to remove</param>
        public void RemoveHold(long nodeId, long holdId)
        {
            // RemoveHold has no int overload, unlike ApplyHold, so callers holding int IDs must
            // widen them themselves.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("HoldID", new LLInteger(holdId))
            };
            Session.Execute("RMRemoveHold", inputParameters);
        }

        /// <summary>
        /// Takes a node and returns the complete list of all hold IDs currently applied to that node and its ancestors.
        /// </summary>
        /// <param name="nodeId">to list holds of</param>
        /// <returns>list of holds</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListHolds(int nodeId)
        {
            return ListHolds((long)nodeId);
        }

        /// <summary>
        /// Takes a node and returns the complete list of all hold IDs currently applied to that node and its ancestors.
        /// </summary>
        /// <param name="nodeId">to list holds of</param>
        /// <returns>list of holds</returns>
        public LLRecArray ListHolds(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            // The server call is "RMShowAllHolds", not a name matching the method, and the result
            // includes holds inherited from ancestors.
            LLAssoc outputParameters = Session.Execute("RMShowAllHolds", inputParameters);
            return (LLRecArray)outputParameters["ALLHOLDS"];
        }

		/// <summary>
		/// The GetMIMETypeCategories method is used to list the categories for a particular MIME type.
		/// </summary>
		/// <param name="mimeType">name</param>
		/// <param name="wantCategoryNames">list category names</param>
		/// <returns>list of categories</returns>
		public LLAssoc ListCategories4MimeType(string mimeType, bool wantCategoryNames)
		{
			// The bool is sent under "wantsCatNames"; mimeType is passed as given, including null
			// or empty, with no check here.
			var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("MIMETypeName", mimeType), LLDictionaryBase.CreateKeyValuePair("wantsCatNames", wantCategoryNames) };
			LLAssoc outputParameters = Session.Execute("GetMIMETypeCategories", inputParameters);
			// The result is an assoc keyed by the server, not a list, so the cast is to LLAssoc.
			return (LLAssoc)outputParameters["OUTPUTMIMETYPECATSASSOC"];
		}

		/// <summary>
		/// The Settings function is used to get to retrieve basic Records Management settings.
		/// </summary>
		/// <param name="moreInfo">this the settings that the user wants to get from RM</param>
		/// <returns></returns>
		public LLAssoc Settings(LLAssoc moreInfo)
		{
			// The caller's assoc is forwarded unchanged as "moreInfo"; it selects which settings
			// come back in "RMSETTINGS".
			var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("moreInfo", moreInfo) };
			LLAssoc outputParameters = Session.Execute("RMSettings", inputParameters);
			return outputParameters.GetValue<LLAssoc>("RMSETTINGS");
		}
	}
}
