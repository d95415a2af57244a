/*
 * Searches the Content Server directory for users or groups through the session held by
 * SessionManager, and turns each match into a User or Group object for the indexing layer. Each
 * match is appended to a list the caller supplies. Both searches return false when no session is
 * open or when the lookup throws, and they write the exception to Trace. Otherwise they return
 * true, even when nothing matches.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Nordaza.Scan.Extension.Livelink;

namespace Nordaza.Scan.Indexing.Import.Livelink
{
	public class LivelinkUser : IIndexingUser
	{
		/// <summary>
		/// Exposed through UserSystem as the name of the system these lookups query.
		/// </summary>
		public const string sSystemName = "Content Server";

		public LivelinkUser()
		{
		}

		#region IIndexingUser Members

		public string UserSystem
		{
			get
			{
				return sSystemName;
			}
		}

		public bool GetUsers( ESearchMode mode, string searchPattern, ref ArrayList users)
		{
			try
			{
				ILapiSession LAPI = SessionManager.Session;
				if( LAPI  == null ) 
					return false;
				
				// FirstName is the default, so any mode that the switch does not handle searches
				// by first name.
				ESearchColumn searchColumn = ESearchColumn.FirstName;
				switch( mode )
				{
					case ESearchMode.Firstname: 
						searchColumn = ESearchColumn.FirstName;
						break;
					case ESearchMode.Lastname:
						searchColumn = ESearchColumn.LastName;
						break;
					case ESearchMode.Username:
						searchColumn = ESearchColumn.Name;
						break;
					case ESearchMode.Email:
						searchColumn = ESearchColumn.Mail;
						break;
				}

				// Matches are appended to the caller's list, which is never cleared here. A null
				// list throws on the first match, so the method returns false.
				ILapiUserInfo[] livelinkUsers = LAPI.FindUsers( searchColumn, searchPattern );
				if( livelinkUsers != null )
				{
					foreach( ILapiUserInfo liveUser in livelinkUsers )
					{
						User user = new User();
						user.Username = liveUser.s_uiUsername;
						user.UserId = liveUser.i_uiUserId;
						user.Groupname = liveUser.s_uiGroupname;
						user.GroupId = liveUser.i_uiGroupId;
						user.Fullname = liveUser.s_uiFullname;
						user.Email = liveUser.s_uiEmail;

						users.Add( user );
					}
				}
				return true;
			}
			catch( Exception ex )
			{
				Trace.WriteLine( ex.Message );
				Trace.WriteLine( ex.StackTrace );
				return false;
			}
		}

		public bool GetGroups( ESearchMode mode, string searchPattern, ref ArrayList groups )
		{
			try
			{
				ILapiSession LAPI = SessionManager.Session;
				if( LAPI  == null ) 
					return false;
				
				// Groups are always matched on the group column, so the mode argument has no
				// effect.
				ESearchColumn searchColumn = ESearchColumn.Group;
				ILapiGroupInfo[] livelinkGroups = LAPI.FindGroups( searchColumn, searchPattern );
				if( livelinkGroups != null )
				{
					foreach( ILapiGroupInfo liveGroup in livelinkGroups )
					{
						Group group = new Group();
						group.GroupName = liveGroup.s_GroupName;
						group.GroupId = liveGroup.i_GroupId;

						groups.Add( group );
					}
				}
				return true;
			}
			catch( Exception ex )
			{
				Trace.WriteLine( ex.Message );
				Trace.WriteLine( ex.StackTrace );
				return false;
			}
		}
		#endregion
	}
}
