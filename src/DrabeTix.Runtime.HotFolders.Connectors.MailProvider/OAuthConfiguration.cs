/*
 * Holds the settings Login reads to choose between password and OAuth sign-in. UseOAuth defaults
 * to false. The client id and authority start empty, and Login rejects empty values when UseOAuth
 * is true.
 */
using System;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    [Serializable]
    public class OAuthConfiguration
    {
        private string oAuthClientId = String.Empty;
        private string authorityUrl = string.Empty;

        private bool useOAuth;

        public string AuthorityUrl
        {
            get { return this.authorityUrl; }
            set { this.authorityUrl = value; }
        }

        public string OAuthClientId
        {
            get { return this.oAuthClientId; }
            set { this.oAuthClientId = value; }
        }

        public bool UseOAuth
        {
            get { return this.useOAuth; }
            set { this.useOAuth = value; }
        }
    }
}
