/*
 * Describes one user, as returned by CreateUser or GetUserInfos, with names, SID and permission
 * flags.
 */
namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Information about a user.
  /// </summary>
  public interface IUserInfo
    {
    IUserLink UserLink   { get; }
    string UserName      { get; }
    string DisplayName   { get; }
    string SID           { get; }
    bool IsDeleteAllowed { get; }
    bool IsUpdateAllowed { get; }
    }
  }
