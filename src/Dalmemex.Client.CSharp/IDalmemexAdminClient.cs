using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    [ComVisible(true)]
    public interface IDalmemexAdminClient
    {
        void CreateAdminClient(string dalmemexLocation, string adminUserName, string adminPassword);
    }
}
