/*
 * Wraps a Rebex FTP session for a hot-folder connector. The constructors only store connection
 * settings. Login opens and authenticates the session, the other methods act on it, and Close ends
 * it. Close and ChangeDir check that Login came first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Rebex.Net;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    public class FtpClient
    {
        public static int DEFAULT_SERVER_PORT = 21;
        private Ftp _ftp;

        private string _host;
        private int _serverport;
        private string _userName;
        private string _passwort;

        /// <summary>
        /// Uses port 21, plain unencrypted FTP and UTF-8.
        /// </summary>
        public FtpClient(string _host, string _userName, string _passwort) : this(_host, 21, _userName, _passwort, false, Encoding.UTF8)
        {
        }

        /// <summary>
        /// Both constructors overwrite this initial true, so the short constructor ends up
        /// non-secure.
        /// </summary>
        private bool _secure = true;
        private Encoding _encoding = Encoding.UTF8;

        public FtpClient(string _host, int _serverport, string _userName, string _passwort, bool _secure, Encoding encoding)
        {
            this._host = _host;
            this._serverport = _serverport;
            this._userName = _userName;
            this._passwort = _passwort;
            this._secure = _secure;
            _encoding = encoding;
        }

        /// <summary>
        /// Any parse failure, including null, falls back to the static default at call time: "2121"
        /// gives 2121, "abc" gives 21.
        /// </summary>
        public static int ParsePort(string port) {
            int rp = DEFAULT_SERVER_PORT;
            try {
                rp = Int32.Parse(port);
            }
            catch (Exception) {
                // fall back to default port
            }
            return rp;
        }

        public void Login()
        {
            // Each call builds a new Ftp object and replaces the one held before.
            _ftp = new Ftp();
            _ftp.Encoding = _encoding;
			if (_secure) {
				_ftp.Connect(_host, _serverport, SslMode.Explicit);	
			} else {
				_ftp.Connect(_host, _serverport);	
			}
            _ftp.Login(_userName, _passwort);
			// Explicit TLS secures the control connection, and this flag also encrypts the data
			// transfers.
			if (_secure) {
				_ftp.SecureTransfers = true;
			}
        }

        public void Close()
        {
            if (_ftp == null)
                throw new InvalidOperationException("Call login first!");

            _ftp.Disconnect();
            // Clearing the field makes later checked calls throw until Login runs again.
            _ftp = null;
        }

        public void ChangeDir(string directoryName)
        {
            if (_ftp == null)
                throw new InvalidOperationException("Call login first!");

            _ftp.ChangeDirectory(directoryName);
        }

        public string[] GetFileList()
        {
            List<string> fileList = new List<string>();
            // Lists the server's current directory, as set by ChangeDir, and keeps only the
            // entries marked as files.
            FtpItemCollection list = _ftp.GetList();
            foreach (FtpItem item in list)
            {
                if (item.IsFile)
                {
                    fileList.Add(item.Name);
                }
            }
            return fileList.ToArray();
        }

        /// <summary>
        /// The server resolves relative remote names against the directory set by ChangeDir.
        /// </summary>
        public void Download(string remoteFile, string localFile)
        {
            _ftp.GetFile(remoteFile, localFile);
        }
				
        public void DeleteFile(string fileName)
        {
            _ftp.DeleteFile(fileName);
        }

    }
}
