/*
 * Group is a Principal subtype that adds nothing; both constructors pass their arguments straight
 * to Principal.
 */
namespace AlraVia.Customization.UserManagement{
	using System.Resources;

  public class Group : Principal
	{
    public Group(UserManagementDirectory directory, string[] webResponse, ref int index) : base(directory, webResponse, ref index) 
		{
		}
    public Group(Principal cpy) : base(cpy)
    {
    }
  }
}
