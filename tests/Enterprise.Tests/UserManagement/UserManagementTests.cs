using System;
using AlraVia.Cafe.Exceptions;
using AlraVia.Customization.UserManagement;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The user management client (198) signs a user in against the store its URL names: a
	/// "file://" URL is the local store, which knows the one domain NORDAZA.
	/// </summary>
	public class UserManagementTests
	{
		[Fact]
		public void UserSignsInAgainstTheLocalStoreAndIsSignedOutAgain()
		{
			UserManagementService.Logout();
			string store = new Uri(TestFiles.NewFolder()).AbsoluteUri;
			UserManagementDirectory directory = UserManagementService.Login(UserManagementService.defaultClientele, "NORDAZA", "jdoe", "secret", store);
			try
			{
				Assert.Same(directory, UserManagementService.CurrentDirectory);
				Assert.Equal("0815", directory.AccessToken);
				Assert.Equal("jdoe", directory.Username);
				Assert.Equal("NORDAZA", directory.Domains[0].Name);
				// a second sign-in while one is current is refused
				Assert.Throws<CafeException>(() => UserManagementService.Login(UserManagementService.defaultClientele, "NORDAZA", "other", "pw", store));
			}
			finally
			{
				UserManagementService.Logout();
			}
			Assert.Null(UserManagementService.CurrentDirectory);
		}
	}
}
