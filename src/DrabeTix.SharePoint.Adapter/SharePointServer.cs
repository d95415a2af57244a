/*
 * Connects to SharePoint list web services, using either a stored user name and password or the
 * current Windows login. GetListInformation asks a site's Lists.asmx service for one list's
 * metadata and wraps it in a ListInformation. GetList turns that metadata, or a format, site URL
 * and list name, into a BaseList subclass and initialises it with the same credentials. A null or
 * empty user name selects the Windows login in both paths.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

using DrabeTix.SharePoint.Adapter.SharepointLists;

namespace DrabeTix.SharePoint.Adapter
{
	/*!	\class SharePointServer
		\ingroup	SharePointAdapter
		\brief	SharePoint services
	 */
	public class SharePointServer
	{
		#region Variables
		/// <summary>
		/// An empty user name means the current Windows login is used; GetListInformation also
		/// accepts a name in the DOMAIN\name form.
		/// </summary>
		private string user = "";
		
		private string password = "";
		#endregion

		#region C'tors & D'tors
		public SharePointServer()
		{
		}

		public SharePointServer(string user, string password)
		{
			this.user = user;
			this.password = password;
		}
		#endregion

		#region Methods
		/// <exception cref="System.IO.DirectoryNotFoundException" />
		public ListInformation GetListInformation(string url, string listNameOrId)
		{
			try
			{
				// create proxy for the GetList web service.
				DrabeTix.SharePoint.Adapter.SharepointLists.Lists lists = new DrabeTix.SharePoint.Adapter.SharepointLists.Lists();
				lists.Url = url + "/_vti_bin/Lists.asmx";

				// set credentials to the user
				if (this.user != null && this.user != string.Empty)
				{
					if (this.user.IndexOf('\\') != -1)
					{
						string[] nameTokens = this.user.Split(new char[] { '\\' });
						if (nameTokens.Length == 2)
						{
							lists.Credentials = new System.Net.NetworkCredential(nameTokens[1], this.password, nameTokens[0]);
						}
					}
					else
					{
						lists.Credentials = new System.Net.NetworkCredential(this.user, this.password);
					}
				}
				else
				{
					// no user name given, so use default windows login
					lists.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
				}

				XmlDocument responseDoc = new XmlDocument();
				XmlNode node = lists.GetList(listNameOrId);

				// construct resulting xml doc
				XmlProcessingInstruction xpi = responseDoc.CreateProcessingInstruction("xml", "version='1.0'");
				responseDoc.AppendChild(xpi);
				// The returned node belongs to the proxy's document, so it is imported before it
				// can be appended after the processing instruction.
				XmlNode newNode = responseDoc.ImportNode(node, true);
				responseDoc.AppendChild(newNode);
				// Create the XmlNamespaceManager.
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(responseDoc.NameTable);
				// Add the namespace.
				nsmgr.AddNamespace("cap", "http://schemas.microsoft.com/sharepoint/soap/");
				// The list element lives in the SharePoint SOAP namespace, so it must be matched
				// through the prefixed manager; if no element matches, null is passed on.
				XmlNode listNode = responseDoc.SelectSingleNode("//cap:List", nsmgr);

				return new ListInformation(listNode);
			}
			catch (Exception)
			{
				// Any failure, from the service call or from the XML handling, surfaces as this
				// exception without the original cause.
				throw new System.IO.DirectoryNotFoundException();
			}
		}

		public BaseList GetList(ListFormat format, string webUrl, string listNameOrId)
		{
			BaseList list = null;
			// Unknown formats are treated as custom lists and XML form libraries as document
			// libraries; any other format leaves list null and is rejected below.
			if ((format == ListFormat.CustomList) || (format == ListFormat.Unknown))
			{
				list = new CustomList();
			}

			if ((format == ListFormat.DocumentLibrary) || (format == ListFormat.XmlFormLibrary))
			{
				list = new DocumentLibrary();
			}

			if (format == ListFormat.PictureLibrary)
			{
				list = new PictureLibrary();
			}

			if (list == null)
			{
				throw new Exception("Unsupported list/library. Please choose another list or library to work with.");
			}

			if (string.IsNullOrEmpty(this.user))
			{
				list.Init(webUrl, listNameOrId);
			}
			else
			{
				list.Init(webUrl, listNameOrId, this.user, this.password);
			}

			return list;
		}

		/// <exception cref="NullReferenceException" />
		/// <exception cref="Exception" />
		public virtual BaseList GetList(ListInformation listInfo)
		{
			// is parameter valid?
			if (listInfo == null)
			{
				throw (new NullReferenceException());
			}

			// if no url is available there isn't a list to connect
			if (string.IsNullOrEmpty(listInfo.Url))
			{
				return null;
			}

			// The id is preferred; the title is used only when no id is set.
			string listName = !string.IsNullOrEmpty(listInfo.Id) ? listInfo.Id : listInfo.Title;

			return this.GetList(listInfo.Format, listInfo.Url, listName);
		}
		#endregion
	}
}
