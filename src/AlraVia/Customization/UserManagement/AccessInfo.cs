/*
 * Builds a user's access information from a flat string array of alternating field names and
 * values, whose layout is fixed. The first eight name/value pairs are clientele, domain, name, id,
 * expiration time, invalidation time, locale and the restricted flag. They are followed by one or
 * more membership pairs, the on-behalf-of flag pair and the owner token pair. When the flag is
 * true, the represented user's clientele, domain, name, id and one or more of its memberships
 * follow. The constructor checks every field name before reading its value and throws
 * CafeException on a mismatch. The Represented properties fall back to the user's own values when
 * no user is represented.
 */
using System.Collections.Generic;
using System;
using AlraVia.Cafe.Exceptions;
namespace AlraVia.Customization.UserManagement
{
	/// <summary>
	/// UserAccessInfo entity.
	/// </summary>
	public class AccessInfo : IAccessInfo
	{
		private string   clientele;
		private string   domain;
		private string   name;
		private string   userIdAsString;
		/// <summary>
		/// Both times start at -1, but the constructor always overwrites them with parsed values.
		/// </summary>
		private long 		 expirationTime = -1;
		private long   	 invalidationTime = -1;
		private string   locale;
		private bool     isRestricted;
		private IList<string> groupIdsAsString;
		/// <summary>
		/// Filled lazily by the GroupIds getter from groupIdsAsString.
		/// </summary>
		private IList<long>   groupIds;       

		// representing
		private bool     isRepresentingUser;
		private IAccessToken accessToken;
		private string 	 representedClientele;
		private string 	 representedDomain;
		private string 	 representedName;
		private string 	 representedUserIdAsString;
		/// <summary>
		/// Both represented lists are filled together and eagerly by the constructor, only when a
		/// user is represented.
		/// </summary>
		private IList<string> representedGroupIdsAsString;
		private IList<long>   representedGroupIds;

		private const string ATTR_CLIENTELE         = "_clientele";
		private const string ATTR_DOMAIN            = "_domain";
		private const string ATTR_NAME   			= "_name";
		private const string ATTR_ID   				= "ixUniqueIdentifier";
		private const string ATTR_EXPIRATIONTIME    = "expirationTime";
		private const string ATTR_INVALIDATIONTIME  = "invalidationTime";
		private const string ATTR_LOCALE    	  	= "Language";
		private const string ATTR_RESTRICTED_FLAG   = "restricted";
		private const string ATTR_MEMBER_OF    		= "ixMemberOf";
		private const string	ATTR_ONBEHALFOF_FLAG           = "obhFlag";
		private const string ATTR_ONBEHALFOF_TOKEN          = "obhOwnerToken";
		private const string ATTR_ONBEHALFOF_CLIENTELE      = "obhClientele";
		private const string	ATTR_ONBEHALFOF_DOMAIN         = "obhDomain";
		private const string ATTR_ONBEHALFOF_NAME           = "obhName";
		private const string ATTR_ONBEHALFOF_ID      		  = "obhId";
		private const string ATTR_ONBEHALFOF_MEMBEROF       = "obhMemberOf";
		private const string ERROR_AIIFORMAT_STR     				= "transmitted AccessInfo data has invalid format: ";
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="accessInfoAsStringArray">AccessInfo information in form of an string array</param>
		public AccessInfo(String[] accessInfoAsStringArray)
		{
			// Names sit at even positions and each value follows its name. The array is indexed
			// without a length check, so an array shorter than 16 entries throws
			// IndexOutOfRangeException before any CafeException can be thrown.
			if (ATTR_CLIENTELE != accessInfoAsStringArray[0] ||
				ATTR_DOMAIN != accessInfoAsStringArray[2] ||
				ATTR_NAME!=accessInfoAsStringArray[4] ||
				ATTR_ID != accessInfoAsStringArray[6] ||
				ATTR_EXPIRATIONTIME != accessInfoAsStringArray[8] ||
				ATTR_INVALIDATIONTIME != accessInfoAsStringArray[10] ||
				ATTR_LOCALE != accessInfoAsStringArray[12] ||
				ATTR_RESTRICTED_FLAG != accessInfoAsStringArray[14])
			{
				throw new CafeException(ERROR_AIIFORMAT_STR + "expected field names not found");
			}
			clientele = accessInfoAsStringArray[1];
			domain = accessInfoAsStringArray[3];
			name = accessInfoAsStringArray[5];
			userIdAsString = accessInfoAsStringArray[7];
			// Convert.ToInt64 throws FormatException or OverflowException on a value that is not a
			// valid long, and Convert.ToBoolean throws FormatException on anything other than True
			// or False, matched without regard to case.
			expirationTime = Convert.ToInt64(accessInfoAsStringArray[9]);
			invalidationTime = Convert.ToInt64(accessInfoAsStringArray[11]);
			locale = accessInfoAsStringArray[13];
			isRestricted = Convert.ToBoolean(accessInfoAsStringArray[15]);

			int index = 16;

			// ixMemberOf
			groupIdsAsString = new List<string>();
			// Consumes consecutive membership pairs. This loop has no bounds check, so an array
			// ending right after the memberships throws IndexOutOfRangeException.
			while (accessInfoAsStringArray[index] == ATTR_MEMBER_OF)
			{
				string groupId = accessInfoAsStringArray[index + 1];

				groupIdsAsString.Add(groupId);
				index = index + 2;
			}

			// At least one membership is required, and the flag name and the token name must
			// follow directly. For example, with two memberships the index is 20 here, so the
			// names are expected at 20 and 22.
			if (groupIdsAsString.Count == 0 || ATTR_ONBEHALFOF_FLAG != accessInfoAsStringArray[index] || ATTR_ONBEHALFOF_TOKEN != accessInfoAsStringArray[index + 2])
			{
				throw new CafeException(ERROR_AIIFORMAT_STR + "no memberships or not correctly continued");
			}

			// Continuing that example, the flag value is read at 21, and index is left at 21.
			isRepresentingUser = Convert.ToBoolean(accessInfoAsStringArray[index = index + 1]);

			// The token value is read at 23, and index is left pointing at it.
			accessToken = new AccessToken(accessInfoAsStringArray[index = index + 2]);

			if (IsRepresentingUser)
			{
				// The represented field names sit at odd offsets after the token, which are 24,
				// 26, 28 and 30 in the example.
				if (ATTR_ONBEHALFOF_CLIENTELE != accessInfoAsStringArray[index + 1] ||
					ATTR_ONBEHALFOF_DOMAIN != accessInfoAsStringArray[index + 3] ||
					ATTR_ONBEHALFOF_NAME != accessInfoAsStringArray[index + 5] ||
					ATTR_ONBEHALFOF_ID != accessInfoAsStringArray[index + 7])
				{
					throw new CafeException(ERROR_AIIFORMAT_STR + "onbehalfof fields not found");
				}

				// Each assignment advances index by two before reading, so the values come from
				// 25, 27, 29 and 31, and index ends on the id value.
				representedClientele = accessInfoAsStringArray[index = index + 2];
				representedDomain = accessInfoAsStringArray[index = index + 2];
				representedName = accessInfoAsStringArray[index = index + 2];
				representedUserIdAsString = accessInfoAsStringArray[index = index + 2];

				// Moves from the represented id value to the first represented membership name,
				// which is 32 in the example.
				index++;

				// ixMemberOf
				representedGroupIdsAsString = new List<string>();
				representedGroupIds = new List<long>();
				// Unlike the own-membership loop, this loop stops at the end of the array. Each id
				// is converted to long as it is read, so a non-numeric id throws here rather than
				// later.
				while (index < accessInfoAsStringArray.Length &&
					accessInfoAsStringArray[index] == ATTR_ONBEHALFOF_MEMBEROF)
				{
					string groupId = accessInfoAsStringArray[index + 1];

					representedGroupIdsAsString.Add(groupId);
					representedGroupIds.Add(Convert.ToInt64(groupId));

					index = index + 2;
				}

				if (representedGroupIdsAsString.Count == 0)
				{
					throw new CafeException(ERROR_AIIFORMAT_STR + "no onbehalfof memberships");
				}
			}
		}


		public String Clientele
		{
			get
			{
				return clientele;
			}
		}
		public String Domain
		{
			get
			{
				return domain;
			}
		}
		public String Name
		{
			get
			{
				return name;
			}
		}
		public String UserIdAsString
		{
			get
			{
				return userIdAsString;
			}
		}

		/// <summary>
		/// Parses the stored id on every access and does not cache it. A non-numeric id throws
		/// FormatException here, not in the constructor.
		/// </summary>
		public long UserId
		{
			get
			{
				return Convert.ToInt64(UserIdAsString);
			}
		}

		public long ExpirationTime
		{
			get
			{
				return expirationTime;
			}
		}

		public long InvalidationTime
		{
			get
			{
				return invalidationTime;
			}
		}

		public String Locale
		{
			get
			{
				return locale;
			}
		}

		public bool IsRestricted
		{
			get
			{
				return isRestricted;
			}
		}

		public IList<string> GroupIdsAsString
		{
			get
			{
				return groupIdsAsString;
			}
		}

		/// <summary>
		/// Converts the string ids once and caches the list. Later changes to the GroupIdsAsString
		/// list are therefore not reflected once GroupIds has been read.
		/// </summary>
		public IList<long> GroupIds
		{
			get
			{
				if (GroupIdsAsString != null && groupIds == null)
				{
					groupIds = new List<long>();

					foreach (string groupIdAsString in GroupIdsAsString)
					{
						groupIds.Add(Convert.ToInt64(groupIdAsString));
					}
				}

				return groupIds;
			}
		}

		public IAccessToken Token
		{
			get
			{
				return accessToken;
			}
		}

		public bool IsRepresentingUser
		{
			get
			{
				return isRepresentingUser;
			}
		}

		/// <summary>
		/// This getter and the Represented getters below return the represented user's value only
		/// while IsRepresentingUser is true, and otherwise return the user's own value. Callers can
		/// therefore always use them to get the effective user.
		/// </summary>
		public string RepresentedClientele
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedClientele;
				}
				else
				{
					return Clientele;
				}
			}
		}
		public string RepresentedDomain
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedDomain;
				}
				else
				{
					return Domain;
				}
			}
		}
		public string RepresentedName
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedName;
				}
				else
				{
					return Name;
				}
			}
		}
		public string RepresentedUserIdAsString
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedUserIdAsString;
				}
				else
				{
					return UserIdAsString;
				}
			}
		}

		public long RepresentedUserId
		{
			get
			{
				if (IsRepresentingUser)
				{
					return Convert.ToInt64(RepresentedUserIdAsString);
				}
				else
				{
					return UserId;
				}
			}
		}

		public IList<string> RepresentedGroupIdsAsString
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedGroupIdsAsString;
				}
				else
				{
					return GroupIdsAsString;
				}
			}
		}

		public IList<long> RepresentedGroupIds
		{
			get
			{
				if (IsRepresentingUser)
				{
					return representedGroupIds;
				}
				else
				{
					return GroupIds;
				}
			}
		}
	}
}
