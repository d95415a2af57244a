namespace Alravia.REST
{
    /// <summary>
    /// The server information of the content server (api/v1/serverinfo): its version, character
    /// encoding and the like, under "server".
    /// </summary>
    public class RestServerInfo : RestSessionHolder, IRestServerInfo
    {
        public RestServerInfo(IRestSession session)
            : base(session)
        {
        }

        public JsonObject GetServerInfo()
        {
            return Session.Execute(Resource.Generate(RestVersion.V1, "serverinfo"), HttpVerbs.GET, null).Result;
        }
    }
}
