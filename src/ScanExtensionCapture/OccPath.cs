namespace Nordaza.Scan.Extension.Capture
{
    using System;
    using System.IO;

    /// <summary>
    /// The input folder of a capture server profile: "\\Server\SharedFolder\Profile", or
    /// "D:\SharedFolder\Profile" for a drive (as the configuration dialog builds it). The root
    /// directory (the path without its profile) lists the server's profiles.
    /// </summary>
    internal class OccPath
    {
        public enum EType
        {
            Unknown,
            Incomplete,
            Invalid,
            Valid
        }

        private static readonly char[] Separators = { '\\', '/' };

        public EType m_Type = EType.Unknown;
        public string m_Path = String.Empty;
        public string m_Server = String.Empty;
        public string m_SharedFolder = String.Empty;
        public string m_Profile = String.Empty;

        public void Clear()
        {
            m_Type = EType.Unknown;
            m_Path = m_Server = m_SharedFolder = m_Profile = String.Empty;
        }

        public void Parse(string path)
        {
            Clear();
            m_Path = path ?? String.Empty;
            if (m_Path.Length == 0)
                return;
            int profileStart = m_Path.LastIndexOfAny(Separators);
            int shareStart = profileStart > 0 ? m_Path.LastIndexOfAny(Separators, profileStart - 1) : -1;
            if (m_Path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || shareStart < 0)
            {
                m_Type = EType.Invalid;
                return;
            }
            m_Profile = m_Path.Substring(profileStart + 1);
            m_SharedFolder = m_Path.Substring(shareStart + 1, profileStart - shareStart - 1);
            m_Server = m_Path.StartsWith(@"\\") ? m_Path.Substring(2, Math.Max(0, shareStart - 2)) : m_Path.Substring(0, shareStart);
            if (m_SharedFolder.Length == 0)
                m_Type = EType.Invalid;
            else if (!IsValidServer(m_Server) || !IsValidProfile(m_Profile))
                m_Type = EType.Incomplete;
            else
                m_Type = EType.Valid;
        }

        /// <summary>The directory that holds the profiles' folders, or null while no server and shared folder are known.</summary>
        public string GetRootDirectory()
        {
            if (m_Type == EType.Unknown || m_Type == EType.Invalid || m_Server.Length == 0)
                return null;
            return m_Path.Substring(0, m_Path.Length - m_Profile.Length - 1);
        }

        public static bool IsValidServer(string server)
        {
            return !String.IsNullOrEmpty(server) && server.IndexOfAny(Path.GetInvalidPathChars()) < 0;
        }

        public static bool IsValidProfile(string profile)
        {
            return !String.IsNullOrEmpty(profile) && profile.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
