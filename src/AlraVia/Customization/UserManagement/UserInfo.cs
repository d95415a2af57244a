/*
 * Combines an access token, an access info and a locale into one IUserInfo object. Most properties
 * read straight through to the access info, and GetUnsignedParam passes to the token. The two id
 * lists and the two backslash-joined identity strings are built from the access info, once for the
 * user and once for the represented user.
 */
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.UserManagement;
using System.Collections.Generic;
using System.Text;

namespace AlraVia.Customization.UserManagement
{
	public class UserInfo : IUserInfo
	{
		/// <summary>
		/// Separator for UserString and RepresentedUserString: Clientele "c", Domain "d" and Name
		/// "n" give c\d\n.
		/// </summary>
		private const char DELIMITER = '\\';
		private IAccessToken accessToken;
		private IAccessInfo accessInfo;
		private string locale;
		private IList<long> allIds;
		private IList<long> allRepIds;

		public UserInfo(IAccessToken accessToken, IAccessInfo accessInfo, string locale)
		{
			this.accessToken = accessToken;
			this.accessInfo = accessInfo;
			this.locale = locale;
		}

		public string Clientele
		{
			get
			{
				return accessInfo.Clientele;
			}
		}
		public string Domain
		{
			get
			{
				return accessInfo.Domain;
			}
		}
		public string Name
		{
			get
			{
				return accessInfo.Name;
			}
		}
		public long UserId
		{
			get
			{
				return accessInfo.UserId;
			}
		}
		public IList<long> GroupIds
		{
			get
			{
				return accessInfo.GroupIds;
			}
		}
		public IList<long> AllIds
		{
			get { 
				// Built on first read and then cached, so later changes to GroupIds or UserId are
				// not seen. The copy puts the group ids first and the user id last: groups [5, 7]
				// and user 42 give [5, 7, 42]. Each read returns the same list, so a caller's
				// edits persist.
				if(allIds == null)
				{
					allIds = new List<long>(accessInfo.GroupIds);
					allIds.Add(accessInfo.UserId);
				}
				return allIds;
			}
		}

		public string UserString
		{
			get {
				// Rebuilt on every read. A null part appends nothing, so a null Domain gives c\\n.
				StringBuilder sb = new StringBuilder();
				sb.Append(this.Clientele);
				sb.Append(UserInfo.DELIMITER);
				sb.Append(this.Domain);
				sb.Append(UserInfo.DELIMITER);
				sb.Append(this.Name);
				return sb.ToString();
			}
		}

		public string GetUnsignedParam(string key)
		{
			return accessToken.GetUnsignedParam(key);
		}

		public string Locale
		{
			get { return this.locale; }
		}

		public bool IsRepresentingUser
		{
			get {
				return accessInfo.IsRepresentingUser;
			}
		}

		public string RepresentedClientele
		{
			get {
				return accessInfo.RepresentedClientele;
			}
			}
		public string RepresentedDomain
		{
			get {
				return accessInfo.RepresentedDomain;
			}
		}
		public string RepresentedName
		{
			get {
				return accessInfo.RepresentedName;
			}
		}
		public long RepresentedUserId
		{
			get {
				return accessInfo.RepresentedUserId;
			}
		}
		public IList<long> RepresentedGroupIds
		{
			get {
				return accessInfo.RepresentedGroupIds;
			}
		}
		public IList<long> RepresentedAllIds
		{
			get { 
				// Cached in the same way as AllIds, with the represented user id added last.
				if(allRepIds == null)
				{
					allRepIds = new List<long>(accessInfo.RepresentedGroupIds);
					allRepIds.Add(this.RepresentedUserId);
				}
				return allRepIds;
			}
		}
		public string RepresentedUserString
		{
			get {
				StringBuilder sb = new StringBuilder();
				sb.Append(this.RepresentedClientele);
				sb.Append(UserInfo.DELIMITER);
				sb.Append(this.RepresentedDomain);
				sb.Append(UserInfo.DELIMITER);
				sb.Append(this.RepresentedName);
				return sb.ToString();
			}
		}
	}
}
