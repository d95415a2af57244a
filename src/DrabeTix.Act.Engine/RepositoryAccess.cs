/*
 * Wraps one repository data-access object, created in the constructor from connection parameters,
 * and answers document queries through it. Construction sets up an EngineV3 in ACT mode with the
 * computer, login, instance, database and repository names from the parameters, then keeps the
 * data access it returns for every later call. Most members pass straight through to it.
 * GetDocumentData reads a document's name, state and "Class" field. GetImage splits a trailing
 * orientation byte off "orientation_tif" images, and GetRepositoryContent builds one row for each
 * active document.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Art.Repository;

namespace DrabeTix.Act.Engine
{
	public class RepositoryAccess
	{
		/// <summary>
		/// Name of the field whose value gives a document's class; the class statistic, the class
		/// lookup and GetDocumentData all read it.
		/// </summary>
		public const string ActFieldName = "Class";
		public const string ActModification = "Modification";
		public const string ActCreator = "Creator";
		public const string ActModifier = "Modifier";

		/// <summary>
		/// Assigned once in the constructor; every query member goes through it.
		/// </summary>
		private IDataAccessV3_3 aIDataAccess;

		/// <summary>
		/// Throws ArgumentOutOfRangeException for null parameters and ActException when the
		/// repository name cannot be set.
		/// </summary>
		public RepositoryAccess(ParameterSerializer parameters)
		{
			aIDataAccess = GetIDataAccess(parameters);
		}

		public IDataAccessV3_3 Data
		{
			get { return aIDataAccess; }
		}

		public bool DocumentExists(int documentID)
		{
			return aIDataAccess.DocumentExists(documentID);
		}

		public int[] GetActiveDocuments()
		{
			return aIDataAccess.GetAllIDsOfActiveDocuments();
		}

		public int GetPageCount(int documentID)
		{
			return aIDataAccess.GetImageCount(documentID);
		}

		public int GetModificationCount()
		{
			return aIDataAccess.GetModificationCount();
		}

		public Dictionary<string, int> GetClassStatistic()
		{
			var statistic = aIDataAccess.GetFieldStatistic(ActFieldName);
			return statistic;
		}

		public Dictionary<int, string> GetDocumentClasses()
		{
			Dictionary<int, string> retValue = aIDataAccess.GetFieldValues(ActFieldName);
			return retValue;
		}

		public DocumentData GetDocumentData(int documentID)
		{
			// A document that does not exist yields a fresh DocumentData with default values
			// instead of an exception.
			var documentData = new DocumentData();
			if (aIDataAccess.DocumentExists(documentID))
			{
				var document = aIDataAccess.GetDocument(documentID, true);
				documentData.DocumentName = document.Name;
				// Only the exact string "active" counts as active; any other state string,
				// including a different case, gives false.
				documentData.Active = document.State == "active";
				// Only the first field named Class is used; ClassName keeps its default when no
				// such field exists.
				foreach (var field in document.Fields)
				{
					if (field.Name == ActFieldName)
					{
						documentData.ClassName = field.RawValue;
						break;
					}
				}
			}
			return documentData;
		}

		public Source GetImage(int documentID, int pageNumber)
		{
			var image = aIDataAccess.GetImage(documentID, pageNumber);
			var src = new Source();
			// Example: an orientation_tif of 1001 bytes gives a stream over bytes 0 to 999, and a
			// last byte of 3 gives Orientation 3 * 90 = 270.
			if (image.ImageType == "orientation_tif")
			{
				//tiff_orientation-Image enthält als letztes Byte die Orientierung
				src.Image = new System.IO.MemoryStream(image.Data, 0, image.Data.Length - 1);
				src.Orientation = image.Data[image.Data.Length - 1];
				src.Orientation = src.Orientation * 90;
			}
			else
			{
				// Other image types use the whole byte array and no rotation.
				src.Image = new System.IO.MemoryStream(image.Data, 0, image.Data.Length);
				src.Orientation = 0;
			}
			return src;
		}

		/// <summary>
		/// Each row is [ClassName, DocumentName, DocumentId]; each document is fetched twice, once
		/// here and once inside GetDocumentData.
		/// </summary>
		public object[] GetRepositoryContent()
		{
			var documentDatas = new List<object[]>();
			foreach (var documentID in aIDataAccess.GetAllIDsOfActiveDocuments())
			{
				var document = aIDataAccess.GetDocument(documentID, true);
				var documentData = GetDocumentData(documentID);
				var documentInfo = new object[] { documentData.ClassName, documentData.DocumentName, document.DocumentId };
				documentDatas.Add(documentInfo);
			}

			var retValue = documentDatas.ToArray();
			return retValue;
		}

		private IDataAccessV3_3 GetIDataAccess(ParameterSerializer parameters)
		{
			if (parameters == null)
			{
				// A null parameter object surfaces as ArgumentOutOfRangeException with this
				// message, not as ArgumentNullException.
				throw new ArgumentOutOfRangeException("Engine is not initialized.");
			}

			var engine = new EngineV3();
			// All settings are filled in before GetDataAccess so that the returned access uses
			// them.
			engine.Settings.RepositoryMode = RepositoryMode.ACT;
			engine.Settings.ComputerName = parameters.ComputerName;
			engine.Settings.LoginUser = parameters.LoginUser;
			engine.Settings.LoginPassword = parameters.LoginPassword;
			engine.Settings.InstanceName = parameters.ComputerConnection.InstanceName;
			engine.Settings.DatabaseName = parameters.ComputerConnection.DatabaseName;
			try
			{
				// The setter can reject the name with ArgumentOutOfRangeException; the catch wraps
				// that in an ActException that carries the name.
				engine.Settings.RepositoryName = parameters.RepositoryName;
			}
			catch (ArgumentOutOfRangeException e1)
			{
				throw new ActException(string.Format("Repository with the name [{0}] cannot be set. Please make sure, that a repository is selected and that the current project has been saved.", parameters.RepositoryName), e1);
			}
			var aIDataAccess = engine.GetDataAccess();
			return aIDataAccess;
		}
	}
}
