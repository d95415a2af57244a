using System;
using System.Diagnostics;
using System.IO;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Link.EC;
using DrabeTix.Link.EC.Connectors;
using DrabeTix.Link.EC.Connectors.Dispatch;

namespace Scan.Configuration
{
    public static class ESProfileManagement
    {
        /// <summary>
        /// Get informations about ESProfiles stored on server.
        /// </summary>
        /// <param name="serverUri">Server uri.</param>
        /// <returns>Profile infos stored on server.</returns>
        public static IProfileInfo[] GetESProfileInfos(string serverUri)
        {
            // Any non-array result from the service becomes null through the as cast.
            return DispatchClient.CreateServiceLink<IESProfilesLink>(serverUri).GetProfileInfos() as IProfileInfo[];
        }

        /// <summary>
        /// Get profile information for specified ESProfile.
        /// </summary>
        /// <param name="serverUri">Server uri, on which profile is stored.</param>
        /// <param name="profileName">Profile name to fetch.</param>
        /// <returns>Profile info, if profile exists, else null.</returns>
        public static IProfileInfo GetESProfileInfo(string serverUri, string profileName)
        {
            return GetESProfileInfo(DispatchClient.CreateServiceLink<IESProfilesLink>(serverUri), profileName);
        }

        /// <summary>
        /// Get profile information for specified ESProfile.
        /// </summary>
        /// <param name="link">Server link.</param>
        /// <param name="profileName">Profile name to fetch.</param>
        /// <returns>Profile info, if profile exists, else null.</returns>
        public static IProfileInfo GetESProfileInfo(IESProfilesLink link, string profileName)
        {
            // Names match exactly and case-sensitively. The first match wins and null means there
            // is no match. An as-cast that yields null would throw in the foreach.
            foreach (var info in link.GetProfileInfos() as IProfileInfo[])
            {
                if (info.ProfileName == profileName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Create new ESProfile.
        /// </summary>
        /// <param name="link">Server link.</param>
        /// <param name="profileName">Profile name.</param>
        /// <param name="comment">Profile comment.</param>
        /// <param name="metaData">Profile metaData (see ESInfo for mor details).</param>
        /// <returns>True, if successful.</returns>
        private static bool CreateNewESProfile(IESProfilesLink link, String profileName, String comment, String metaData)
        {
            string tmpFile = string.Empty;
            try
            {
                tmpFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                if (!ConfigurationManagement.ExportConfigurationToFile(tmpFile))
                {
                    return false;
                }
                String displayName = profileName;
                var description = comment;
                // The export file is opened only after it was written successfully, and it is
                // deleted in the finally block after the upload.
                using (var stream = new FileStream(tmpFile, FileMode.Open, FileAccess.Read))
                {
                    link.StoreProfile(profileName, stream, displayName, description, metaData);
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
            }
            finally
            {
                //delete the temporary file
                if (!string.IsNullOrEmpty(tmpFile) && File.Exists(tmpFile))
                {
                    File.Delete(tmpFile);
                }
            }
            return false;
        }

        /// <summary>
        /// Update server with ESProfile.
        /// </summary>
        /// <param name="serverUri">Server uri.</param>
        /// <param name="profileName">Profile name.</param>
        /// <param name="comment">Profile comment.</param>
        /// <param name="metaData">Profile metaData (please refer to ESInfo for more details).</param>
        /// <returns>True, if successful.</returns>
        public static bool UpdateESProfile(string serverUri, string profileName, string comment, string metaData)
        {
            // Always goes through the store path with the current local configuration, whether or
            // not the profile already exists on the server.
            return CreateNewESProfile(DispatchClient.CreateServiceLink<IESProfilesLink>(serverUri), profileName, comment, metaData);
        }

        /// <summary>
        /// Get ESProfile stored on server.
        /// </summary>
        /// <param name="serverUri">Server uri.</param>
        /// <param name="profileName">Profile name to fetch.</param>
        /// <returns>Profile data, or null, if profile does not exist.</returns>
        public static byte[] GetESProfileData(string serverUri, string profileName)
        {
            return GetESProfileData(DispatchClient.CreateServiceLink<IESProfilesLink>(serverUri), profileName);
        }

        /// <summary>
        /// Get ESProfile stored on server.
        /// </summary>
        /// <param name="link">Server link.</param>
        /// <param name="profileName">Profile name to fetch.</param>
        /// <returns>Profile data, or null, if profile does not exist.</returns>
        public static byte[] GetESProfileData(IESProfilesLink link, string profileName)
        {
            var profileInfo = GetESProfileInfo(link, profileName);
            if (profileInfo == null)
            {
                Trace.WriteLine(string.Format("Cannot retrieve configuration data. Configuration '{0}' does not exist on server.", profileName), DiagnosticLogging.DefaultLevel);
                return null;
            }
            return GetESProfileData(profileInfo);
        }

        /// <summary>
        /// Get ESProfile.
        /// </summary>
        /// <param name="profileInfo">Profile info to be fetched.</param>
        /// <returns>Profile data.</returns>
        public static byte[] GetESProfileData(IProfileInfo profileInfo)
        {
            if (profileInfo == null)
            {
                Trace.WriteLine("Internal error, IProfileInfo == null.", DiagnosticLogging.DefaultLevel);
                throw new Exception("Internal error, IProfileInfo == null.");
            }
            using (Stream stream = new MemoryStream())
            {
                profileInfo.ProfileLink.FetchProfile(stream);

                // Rewinds to the start because FetchProfile leaves the position at the end of the
                // written data.
                stream.Position = 0;

                // The byte array is indexed by int, so a larger stream cannot be held in one
                // array.
                if (stream.Length > int.MaxValue)
                {
                    Trace.WriteLine(string.Format("Configuration data length {0} exceeds limit.", stream.Length), DiagnosticLogging.DefaultLevel);
                    throw new Exception(string.Format("Configuration data length {0} exceeds limit.", stream.Length));
                }

                byte[] profileBytes = new byte[stream.Length];

                stream.Read(profileBytes, 0, profileBytes.Length);

                return profileBytes;
            }
        }

        /// <summary>
        /// Delete ESPRofile from server.
        /// </summary>
        /// <param name="serverUri">Server uri.</param>
        /// <param name="profileName">Profile name.</param>
        public static void DeleteESProfile(string serverUri, string profileName)
        {
            var profileInfo = GetESProfileInfo(DispatchClient.CreateServiceLink<IESProfilesLink>(serverUri), profileName);
            // A missing profile is only logged as a warning, so deleting a name that does not
            // exist is not an error.
            if (profileInfo == null)
            {
                Trace.WriteLine(string.Format("Cannot delete configuration '{0}'. Configuration does not exist on server.", profileName), DiagnosticLogging.Warning);
                return;
            }
            profileInfo.ProfileLink.DeleteProfile();
        }
    }
}
