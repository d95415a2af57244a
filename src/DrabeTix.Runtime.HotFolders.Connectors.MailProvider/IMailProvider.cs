/*
 * Defines what the hot-folder mail connectors need to poll a mailbox: connect (plain or secured),
 * log in, list message ids, and fetch or delete messages by id. Close ends the session. POP3 and
 * IMAP are the server kinds, and the delete handling is chosen on each call.
 */
using System;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    public enum MailserverType
    {
        Pop3 = 1,
        Imap = 2
    }

    public enum MailDeleteMode
    {
        Delete = 0,
        MoveToFolder = 1,
        Keep = 2
    }

    public interface IMailProvider : IDisposable
    {
        #region Public Methods

        string Connect(string sever, int port);

        string ConnectSecure(string sever, int Port, bool checkCert, bool useImplicitSecurity);

        /// <summary>
        /// Login method to be called after connecting.
        /// </summary>
        void Login(string username, string password, OAuthConfiguration oAuthConfig);

        MessageInfo[] GetMessageList();

        MailMessage GetMessage(string messageId);

        /// <summary>
        /// Sets the working folder. For use with IMAP (mailbox) and Exchange (folder) providers. Not used with POP3
        /// </summary>
        bool SetFolder(string folderName);

        /// <summary>
        /// The messageId is a value taken from GetMessageList.
        /// </summary>
        void DeleteMessage(string messageId, MailDeleteMode deleteMode);

        void Close();

        #endregion Public Methods
    }
}
