/*
 * Receives RecoStar messages, writes each one to the trace at a level that matches its category,
 * and keeps the first fatal or error message seen since the last work item start. OnMessage clears
 * that state when an InfoStartRecoWorkItem message arrives, so the LastError properties describe
 * only the current recognition. Callers can read LastErrorMessage, LastErrorMessageId and
 * LastMessageCategory after a run to report what failed.
 */
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace DrabeTix.Modules.ImageToPdf
{
    public class RecoMessageHandler : MessageHandler
    {
        private readonly ITrace trace;

        public RecoMessageHandler(ITrace trace)
        {
            // The trace is stored before Register is called, so any OnMessage call after
            // registration has a trace to write to.
            this.trace = trace;
            Register();
        }

        private string lastErrorMessage = string.Empty;

        public string LastErrorMessage
        {
            get
            {
                // Null is returned as an empty string, so callers can check for an error by
                // comparing with string.Empty.
                if (string.IsNullOrEmpty(lastErrorMessage))
                {
                    return string.Empty;
                }

                return lastErrorMessage;
            }
        }

        private EMessageCategory lastMessageCategory;
        public EMessageCategory LastMessageCategory
        {
            get
            {
                return lastMessageCategory;
            }
        }

        /// <summary>
        /// This id is used both as the starting value and as the reset value, and it marks that no
        /// error has been recorded.
        /// </summary>
        private EMessageId lastErrorMessageId = EMessageId.WarnGraphicNoiseRemoved;

        public EMessageId LastErrorMessageId
        {
            get
            {
                return lastErrorMessageId;
            }
        }

        public override void OnMessage(Message message)
        {
            // The reset comes before the switch, so the start message is still traced and any
            // later error counts as the first one again.
            if (message.MessageId == EMessageId.InfoStartRecoWorkItem)
            {
                lastMessageCategory = EMessageCategory.Info;
                lastErrorMessage = string.Empty;
                lastErrorMessageId = EMessageId.WarnGraphicNoiseRemoved;
            }

            switch (message.Category)
            {
                case EMessageCategory.Fatal:
                    trace.WriteFatal(ConvertToString(message));
                    // Only the first fatal or error message since the last reset is kept. For
                    // example, if Error A is followed by Fatal B, LastErrorMessage still holds A,
                    // while both are traced.
                    if (lastErrorMessage == string.Empty)
                    {
                        lastErrorMessage = ConvertToString(message);
                        lastErrorMessageId = message.MessageId;
                        lastMessageCategory = message.Category;
                    }
                    break;

                case EMessageCategory.Error:
                    trace.WriteError(ConvertToString(message));
                    if (lastErrorMessage == string.Empty)
                    {
                        lastErrorMessage = ConvertToString(message);
                        lastErrorMessageId = message.MessageId;
                        lastMessageCategory = message.Category;
                    }
                    break;

                // Warnings are only traced and never become the last error.
                case EMessageCategory.Warning:
                    trace.WriteWarning(ConvertToString(message));
                    break;

                default:
                    trace.WriteFinest(ConvertToString(message));
                    break;
            }
        }

        private string ConvertToString(Message message)
        {
            // Gives, for example, "Description - MessageId - Category - SourcePath -
            // SourceClassName", separated by " - ".
            return string.Format("{0} - {1} - {2} - {3} - {4}",
                message.Description, message.MessageId, message.Category, message.SourcePath, message.SourceClassName);
        }
    }
}
