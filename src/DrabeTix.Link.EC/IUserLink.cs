namespace DrabeTix.Link.EC
  {
  /// <summary>
  /// Link to a user.
  /// </summary>
  public interface IUserLink : INodeLink
    {
    /// <summary>
    /// Takes only the display name; check IUserInfo.IsUpdateAllowed first.
    /// </summary>
    void UpdateUser(string displayName);
    void DeleteUser();
    IUserInfo GetUserInfo();
    }
  }
