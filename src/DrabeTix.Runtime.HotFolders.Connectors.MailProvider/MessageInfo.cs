/*
 * Carries the unique id of one unseen message from GetMessageList to GetMessage and DeleteMessage.
 * The parameterless constructor leaves the id null.
 */
namespace DrabeTix.Runtime.HotFolders.Connectors
{
    public class MessageInfo
    {
        public MessageInfo()
        {

        }

        public MessageInfo(string messageId)
        {
            this.messageId = messageId;
        }

        public string MessageId
        {
            get { return this.messageId; }
        }

        #region Private fields

        private string messageId;

        #endregion Private fields
    }
}
