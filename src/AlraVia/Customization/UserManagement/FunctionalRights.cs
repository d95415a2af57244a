/*
 * Maps fixed negative group IDs to bit-flag rights and folds a caller's group memberships into one
 * grant mask and one revoke mask. A single shared instance fills three dictionaries in its
 * constructor and never changes them afterwards. GetFuncRightsGrantees ORs together the rights of
 * every grantee group found in the caller's lists. GetFuncRightsRevokees does the same over the
 * separate revokee groups. When a representative group list is supplied, it replaces the ordinary
 * list for the unlock grant and for every revoke.
 */
namespace AlraVia.Customization.UserManagement
{
  using System;
  using System.Collections.Generic;
  using AlraVia.Cafe.Util;

  public class FunctionalRights
  {

    /// <summary>
    /// Shared instance returned by GetFunctionalRights; it stays null until the first call.
    /// </summary>
    static FunctionalRights functionalRights;

    /// <summary>
    /// Every known group name mapped to its ID, including groups that carry no right bit in either
    /// rights map.
    /// </summary>
    IDictionary<string, long> groupNameIdMap;
    /// <summary>
    /// Grantee group ID mapped to the single right bit it grants; GetFuncRightsGrantees consults
    /// only the keys of this map.
    /// </summary>
    IDictionary<long, long> groupIdRightMap;
    /// <summary>
    /// Revokee group ID mapped to the single right bit it withdraws; the revokee IDs run from -1054
    /// to -1068 and reuse the same bit values as the grantee groups.
    /// </summary>
    IDictionary<long, long> groupIdRightRevokeesMap;

    /// <summary>
    /// Each name constant is paired with the ID constant after it, and the constructor enters both
    /// into groupNameIdMap.
    /// </summary>
    const string NAME_DMS_ADMINISTRATORS = "DMSAdministrators";
    const long ID_DMS_ADMINISTRATORS = -1016;

    const string NAME_PROPERTY_READ_GRANTEES = "PropertyReadGrantees";
    const long ID_PROPERTY_READ_GRANTEES = -1020;

    const string NAME_PROPERTY_WRITE_GRANTEES = "PropertyWriteGrantees";
    const long ID_PROPERTY_WRITE_GRANTEES = -1021;

    const string NAME_CONTENT_READ_GRANTEES = "ContentReadGrantees";
    const long ID_CONTENT_READ_GRANTEES = -1022;

    const string NAME_CONTENT_WRITE_GRANTEES = "ContentWriteGrantees";
    const long ID_CONTENT_WRITE_GRANTEES = -1023;

    const string NAME_NOTE_READ_GRANTEES = "NoteReadGrantees";
    const long ID_NOTE_READ_GRANTEES = -1024;

    const string NAME_NOTE_WRITE_GRANTEES = "NoteWriteGrantees";
    const long ID_NOTE_WRITE_GRANTEES = -1025;

    const string NAME_ANNO_READ_GRANTEES = "AnnoReadGrantees";
    const long ID_ANNO_READ_GRANTEES = -1026;

    const string NAME_ANNO_WRITE_GRANTEES = "AnnoWriteGrantees";
    const long ID_ANNO_WRITE_GRANTEES = -1027;

    const string NAME_ACL_READ_GRANTEES = "AclReadGrantees";
    const long ID_ACL_READ_GRANTEES = -1028;

    const string NAME_ACL_WRITE_GRANTEES = "AclWriteGrantees";
    const long ID_ACL_WRITE_GRANTEES = -1029;

    const string NAME_DISPOSE_GRANTEES = "DisposeGrantees";
    const long ID_DISPOSE_GRANTEES = -1030;

    const string NAME_CREATE_GRANTEES = "CreateGrantees";
    const long ID_CREATE_GRANTEES = -1031;

    const string NAME_UNLOCK_GRANTEES = "UnlockGrantees";
    const long ID_UNLOCK_GRANTEES = -1032;

    const string NAME_REORG_GRANTEES = "ReorgGrantees";
    const long ID_REORG_GRANTEES = -1033;

    const string NAME_UNLIMITED_QUERY_RESULT_GRANTEES = "UnlimitedQueryResultGrantees";
    const long ID_UNLIMITED_QUERY_RESULT_GRANTEES = -1034;

    const string NAME_UNDO_CHECK_OUT_GRANTEES = "UndoCheckOutGrantees";
    const long ID_UNDO_CHECK_OUT_GRANTEES = -1035;

    const string NAME_LINK_GRANTEES = "LinkGrantees";
    const long ID_LINK_GRANTEES = -1039;

    const string NAME_UNLIMITED_QUERY_TIMEOUT_REVOKEES = "UnlimitedQueryTimeoutRevokees";
    const long ID_UNLIMITED_QUERY_TIMEOUT_REVOKEES = -1050;
    
    const string NAME_RM_GRANTEES = "RMGrantees";
    const long ID_RM_GRANTEES = -1052;

    const string NAME_PROPERTY_READ_REVOKEES = "PropertyReadRevokees";
    const long ID_PROPERTY_READ_REVOKEES = -1054;

    const string NAME_PROPERTY_WRITE_REVOKEES = "PropertyWriteRevokees";
    const long ID_PROPERTY_WRITE_REVOKEES = -1055;

    const string NAME_CONTENT_READ_REVOKEES = "ContentReadRevokees";
    const long ID_CONTENT_READ_REVOKEES = -1056;

    const string NAME_CONTENT_WRITE_REVOKEES = "ContentWriteRevokees";
    const long ID_CONTENT_WRITE_REVOKEES = -1057;

    const string NAME_NOTE_READ_REVOKEES = "NoteReadRevokees";
    const long ID_NOTE_READ_REVOKEES = -1058;

    const string NAME_NOTE_WRITE_REVOKEES = "NoteWriteRevokees";
    const long ID_NOTE_WRITE_REVOKEES = -1059;

    const string NAME_ANNO_READ_REVOKEES = "AnnoReadRevokees";
    const long ID_ANNO_READ_REVOKEES = -1060;

    const string NAME_ANNO_WRITE_REVOKEES = "AnnoWriteRevokees";
    const long ID_ANNO_WRITE_REVOKEES = -1061;

    const string NAME_ACL_READ_REVOKEES = "AclReadRevokees";
    const long ID_ACL_READ_REVOKEES = -1062;

    const string NAME_ACL_WRITE_REVOKEES = "AclWriteRevokees";
    const long ID_ACL_WRITE_REVOKEES = -1063;

    const string NAME_DISPOSE_REVOKEES = "DisposeRevokees";
    const long ID_DISPOSE_REVOKEES = -1064;

    const string NAME_CREATE_REVOKEES = "CreateRevokees";
    const long ID_CREATE_REVOKEES = -1065;

    const string NAME_UNLOCK_REVOKEES = "UnlockRevokees";
    const long ID_UNLOCK_REVOKEES = -1066;

    const string NAME_UNDO_CHECK_OUT_REVOKEES = "UndoCheckOutRevokees";
    const long ID_UNDO_CHECK_OUT_REVOKEES = -1067;

    const string NAME_LINK_REVOKEES = "LinkRevokees";
    const long ID_LINK_REVOKEES = -1068;

    const string NAME_FILTER_USER = "FilterUser";
    const long ID_FILTER_USER = -1102;

    const string NAME_FULLTEXT_USER = "FulltextUser";
    const long ID_FULLTEXT_USER = -1103;

    const string NAME_RENDER_USER = "RenderUser";
    const long ID_RENDER_USER = -1104;

    /// <summary>
    /// NO_RIGHT is the empty mask. Every other flag is a distinct power of two (bits 0 to 14), so a
    /// set of rights fits in one long and OR-ing masks never mixes two rights. Example:
    /// PROPERTY_READ | CONTENT_READ = 1 | 4 = 5.
    /// </summary>
    const long NO_RIGHT = 0L;
    const long PROPERTY_READ = 1L;
    const long PROPERTY_WRITE = 2L;
    const long CONTENT_READ = 4L;
    const long CONTENT_WRITE = 8L;
    const long NOTE_READ = 16L;
    const long NOTE_WRITE = 32L;
    const long ANNO_READ = 64L; 
    const long ANNO_WRITE = 128L;
    const long ACL_READ = 256L;
    const long ACL_WRITE = 512L;
    /// <summary>
    /// Both the Dispose grantee group and the Dispose revokee group map to this bit.
    /// </summary>
    const long DELETE = 1024L;
    const long CREATE = 2048L;
    const long UNLOCK = 4096L;
    const long UNDO_CHECK_OUT = 8192L;
    const long LINK = 16384L;

    /// <summary>
    /// Private constructor
    /// </summary>
    private FunctionalRights()
    {
      // Entries are written with the indexer, so a repeated key would overwrite silently; every
      // name and ID used below is distinct, giving one entry per group.
      groupNameIdMap = new Dictionary<string, long>();
      groupIdRightMap = new Dictionary<long, long>();
      groupIdRightRevokeesMap = new Dictionary<long, long>();
    
    
    groupNameIdMap[NAME_PROPERTY_READ_GRANTEES] = ID_PROPERTY_READ_GRANTEES;
      groupIdRightMap[ID_PROPERTY_READ_GRANTEES] = PROPERTY_READ;

      groupNameIdMap[NAME_PROPERTY_WRITE_GRANTEES] = ID_PROPERTY_WRITE_GRANTEES;
      groupIdRightMap[ID_PROPERTY_WRITE_GRANTEES] = PROPERTY_WRITE;

      groupNameIdMap[NAME_CONTENT_READ_GRANTEES] = ID_CONTENT_READ_GRANTEES;
      groupIdRightMap[ID_CONTENT_READ_GRANTEES] = CONTENT_READ;

      groupNameIdMap[NAME_CONTENT_WRITE_GRANTEES] = ID_CONTENT_WRITE_GRANTEES;
      groupIdRightMap[ID_CONTENT_WRITE_GRANTEES] = CONTENT_WRITE;

      groupNameIdMap[NAME_ANNO_READ_GRANTEES] = ID_ANNO_READ_GRANTEES;
      groupIdRightMap[ID_ANNO_READ_GRANTEES] = ANNO_READ;

      groupNameIdMap[NAME_ANNO_WRITE_GRANTEES] = ID_ANNO_WRITE_GRANTEES;
      groupIdRightMap[ID_ANNO_WRITE_GRANTEES] = ANNO_WRITE;

      groupNameIdMap[NAME_NOTE_READ_GRANTEES] = ID_NOTE_READ_GRANTEES;
      groupIdRightMap[ID_NOTE_READ_GRANTEES] = NOTE_READ;
      
      groupNameIdMap[NAME_NOTE_WRITE_GRANTEES] = ID_NOTE_WRITE_GRANTEES;
      groupIdRightMap[ID_NOTE_WRITE_GRANTEES] = NOTE_WRITE;

      groupNameIdMap[NAME_ACL_READ_GRANTEES] = ID_ACL_READ_GRANTEES;
      groupIdRightMap[ID_ACL_READ_GRANTEES] = ACL_READ;

      groupNameIdMap[NAME_ACL_WRITE_GRANTEES] = ID_ACL_WRITE_GRANTEES;
      groupIdRightMap[ID_ACL_WRITE_GRANTEES] = ACL_WRITE;

      groupNameIdMap[NAME_DISPOSE_GRANTEES] = ID_DISPOSE_GRANTEES;
      groupIdRightMap[ID_DISPOSE_GRANTEES] = DELETE;

      groupNameIdMap[NAME_CREATE_GRANTEES] = ID_CREATE_GRANTEES;
      groupIdRightMap[ID_CREATE_GRANTEES] = CREATE;

      groupNameIdMap[NAME_UNLOCK_GRANTEES] = ID_UNLOCK_GRANTEES;
      groupIdRightMap[ID_UNLOCK_GRANTEES] = UNLOCK;

      groupNameIdMap[NAME_UNDO_CHECK_OUT_GRANTEES] = ID_UNDO_CHECK_OUT_GRANTEES;
      groupIdRightMap[ID_UNDO_CHECK_OUT_GRANTEES] = UNDO_CHECK_OUT;
 
      groupNameIdMap[NAME_LINK_GRANTEES] = ID_LINK_GRANTEES;
      groupIdRightMap[ID_LINK_GRANTEES] = LINK;
      

      // These groups are registered by name only; with no entry in either rights map, they never
      // add bits to a grant or revoke mask.
      groupNameIdMap[NAME_REORG_GRANTEES] = ID_REORG_GRANTEES;
      groupNameIdMap[NAME_UNLIMITED_QUERY_RESULT_GRANTEES] = ID_UNLIMITED_QUERY_RESULT_GRANTEES;
      groupNameIdMap[NAME_UNLIMITED_QUERY_TIMEOUT_REVOKEES] = ID_UNLIMITED_QUERY_TIMEOUT_REVOKEES;

      groupNameIdMap[NAME_FILTER_USER] = ID_FILTER_USER;
      groupNameIdMap[NAME_DMS_ADMINISTRATORS] = ID_DMS_ADMINISTRATORS;
      groupNameIdMap[NAME_RM_GRANTEES] = ID_RM_GRANTEES;

      // Revokee groups go into their own map so that GetFuncRightsRevokees can apply its own
      // membership rule.
      groupNameIdMap[NAME_PROPERTY_READ_REVOKEES] = ID_PROPERTY_READ_REVOKEES;
        groupIdRightRevokeesMap[ID_PROPERTY_READ_REVOKEES] = PROPERTY_READ;

        groupNameIdMap[NAME_PROPERTY_WRITE_REVOKEES] = ID_PROPERTY_WRITE_REVOKEES;
        groupIdRightRevokeesMap[ID_PROPERTY_WRITE_REVOKEES] = PROPERTY_WRITE;

        groupNameIdMap[NAME_CONTENT_READ_REVOKEES] = ID_CONTENT_READ_REVOKEES;
        groupIdRightRevokeesMap[ID_CONTENT_READ_REVOKEES] = CONTENT_READ;

        groupNameIdMap[NAME_CONTENT_WRITE_REVOKEES] = ID_CONTENT_WRITE_REVOKEES;
        groupIdRightRevokeesMap[ID_CONTENT_WRITE_REVOKEES] = CONTENT_WRITE;

        groupNameIdMap[NAME_ANNO_READ_REVOKEES] = ID_ANNO_READ_REVOKEES;
        groupIdRightRevokeesMap[ID_ANNO_READ_REVOKEES] = ANNO_READ;

        groupNameIdMap[NAME_ANNO_WRITE_REVOKEES] = ID_ANNO_WRITE_REVOKEES;
        groupIdRightRevokeesMap[ID_ANNO_WRITE_REVOKEES] = ANNO_WRITE;

        groupNameIdMap[NAME_NOTE_READ_REVOKEES] = ID_NOTE_READ_REVOKEES;
        groupIdRightRevokeesMap[ID_NOTE_READ_REVOKEES] = NOTE_READ;

        groupNameIdMap[NAME_NOTE_WRITE_REVOKEES] = ID_NOTE_WRITE_REVOKEES;
        groupIdRightRevokeesMap[ID_NOTE_WRITE_REVOKEES] = NOTE_WRITE;

        groupNameIdMap[NAME_ACL_READ_REVOKEES] = ID_ACL_READ_REVOKEES;
        groupIdRightRevokeesMap[ID_ACL_READ_REVOKEES] = ACL_READ;

        groupNameIdMap[NAME_ACL_WRITE_REVOKEES] = ID_ACL_WRITE_REVOKEES;
        groupIdRightRevokeesMap[ID_ACL_WRITE_REVOKEES] = ACL_WRITE;

        groupNameIdMap[NAME_DISPOSE_REVOKEES] = ID_DISPOSE_REVOKEES;
        groupIdRightRevokeesMap[ID_DISPOSE_REVOKEES] = DELETE;

        groupNameIdMap[NAME_CREATE_REVOKEES] = ID_CREATE_REVOKEES;
        groupIdRightRevokeesMap[ID_CREATE_REVOKEES] = CREATE;

        groupNameIdMap[NAME_UNLOCK_REVOKEES] = ID_UNLOCK_REVOKEES;
        groupIdRightRevokeesMap[ID_UNLOCK_REVOKEES] = UNLOCK;

        groupNameIdMap[NAME_UNDO_CHECK_OUT_REVOKEES] = ID_UNDO_CHECK_OUT_REVOKEES;
        groupIdRightRevokeesMap[ID_UNDO_CHECK_OUT_REVOKEES] = UNDO_CHECK_OUT;

        groupNameIdMap[NAME_LINK_REVOKEES] = ID_LINK_REVOKEES;
        groupIdRightRevokeesMap[ID_LINK_REVOKEES] = LINK;

    }
    /// <summary>
    /// Returns the shared instance, creating it on the first call; the constructor is private, so
    /// this is the only way to obtain one.
    /// </summary>
    public static FunctionalRights GetFunctionalRights()
    {
      if (functionalRights == null)
      {
        functionalRights = new FunctionalRights();
      }
      return functionalRights;
    }

    /// <summary>
    /// Walks every grantee group and ORs in its bit when the group is in the relevant list. For the
    /// unlock bit, a non-null repGroupIds is the list checked; every other bit is checked against
    /// groupIds, which therefore must not be null. Example: groupIds {-1020, -1032} with an empty
    /// repGroupIds gives 1, because the unlock group is looked up only in the empty list; with
    /// repGroupIds null, the same groupIds give 1 | 4096 = 4097. The result is 0 when no group
    /// matches.
    /// </summary>
    public long GetFuncRightsGrantees(IList<long> groupIds, IList<long> repGroupIds)
    {
      long ret = 0;
      // Dictionary order is unspecified, but the result does not depend on it because OR is
      // order-independent.
      foreach (KeyValuePair<long, long> pair in this.groupIdRightMap)
      {
        long k = pair.Key;
        long v = pair.Value;
        // if unlock then only the representative groups
        if ((repGroupIds == null) || ((v & UNLOCK) == 0))
        {
          if (groupIds.Contains(k))
          {
            // OR makes a bit granted by several groups count once.
            ret |= v;
          }
        }
        else
        {
          if (repGroupIds.Contains(k))
          {
            ret |= v;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// Builds the revoke mask the same way. Here a non-null repGroupIds replaces groupIds for every
    /// revokee group, not just for unlock, and groupIds is read only when repGroupIds is null.
    /// Example: groupIds {-1054} with repGroupIds {-1057} gives 8 (CONTENT_WRITE), not 1, since the
    /// property-read revokee is ignored once a representative list exists.
    /// </summary>
    public long GetFuncRightsRevokees(IList<long> groupIds, IList<long> repGroupIds)
    {
      long ret = 0;
      foreach (KeyValuePair<long, long> pair in this.groupIdRightRevokeesMap)
      {
        long k = pair.Key;
        long v = pair.Value;
        // in case of revokees only representative groups allowed
        if (repGroupIds == null)
        {
          if (groupIds.Contains(k))
          {
            ret |= v;
          }
        }
        else
        {
          if (repGroupIds.Contains(k))
          {
            ret |= v;
          }
        }
      }
      return ret;
    }
  }
}
