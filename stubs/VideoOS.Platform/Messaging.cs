// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone: the messages of the client's message bus.
namespace VideoOS.Platform.Messaging
{
    /// <summary>
    /// Handles a message; a non-null result is an answer to the sender.
    /// </summary>
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    /// <summary>
    /// A message with its id and data.
    /// </summary>
    public class Message
    {
        public Message(string messageId) : this(messageId, null)
        {
        }

        public Message(string messageId, object data)
        {
            MessageId = messageId;
            Data = data;
        }

        public string MessageId { get; }

        public object Data { get; set; }
    }

    /// <summary>
    /// Selects the messages with one id.
    /// </summary>
    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
    }

    /// <summary>
    /// The ids of the client's messages.
    /// </summary>
    public static class MessageId
    {
        public static class System
        {
            public const string SystemConfigurationChangedIndication = "System.SystemConfigurationChangedIndication";
            public const string ModeChangedIndication = "System.ModeChangedIndication";
        }

        public static class SmartClient
        {
            public const string WorkSpaceStateChangedIndication = "SmartClient.WorkSpaceStateChangedIndication";
            public const string PlaybackIndication = "SmartClient.PlaybackIndication";
            public const string PlaybackCurrentTimeIndication = "SmartClient.PlaybackCurrentTimeIndication";
            public const string SmartClientMessageCommand = "SmartClient.SmartClientMessageCommand";
        }
    }

    /// <summary>
    /// A playback command, such as "PlayForward", "PlayReverse" or "PlayStop".
    /// </summary>
    public class PlaybackCommandData
    {
        public string Command { get; set; }
    }
}
