// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone: the environment is state that the host's side sets, and the message
// bus hands each message to the receivers filed under its id.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    /// <summary>
    /// The kinds of program that can load a plug-in.
    /// </summary>
    public enum EnvironmentType
    {
        SmartClient,
        Administration
    }

    /// <summary>
    /// The environment the plug-in runs in, its log and its message bus.
    /// </summary>
    public class EnvironmentManager
    {
        private readonly List<Tuple<string, MessageReceiver>> _receivers = new List<Tuple<string, MessageReceiver>>();

        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        public EnvironmentType EnvironmentType { get; set; }

        public Dictionary<string, string> EnvironmentOptions { get; } = new Dictionary<string, string>();

        public bool SmartClientInOfflineMode { get; set; }

        /// <summary>
        /// Every line logged, in order, for the host's side to read.
        /// </summary>
        public List<string> LogLines { get; } = new List<string>();

        public void Log(string source, bool isError, string method, string text)
        {
            LogLines.Add($"{(isError ? "Error" : "Info")} {source}.{method}: {text}");
        }

        /// <summary>
        /// Files the receiver under the filter's message id; the returned token unregisters it.
        /// </summary>
        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            var token = Tuple.Create(filter.MessageId, receiver);
            _receivers.Add(token);
            return token;
        }

        public void UnRegisterReceiver(object token)
        {
            _receivers.Remove(token as Tuple<string, MessageReceiver>);
        }

        /// <summary>
        /// Hands the message to every receiver filed under its id and returns their non-null
        /// answers in order.
        /// </summary>
        public List<object> SendMessage(Message message, FQID destination, FQID sender)
        {
            return _receivers
                .Where(receiver => receiver.Item1 == message.MessageId)
                .ToList()
                .Select(receiver => receiver.Item2(message, destination, sender))
                .Where(answer => answer != null)
                .ToList();
        }

        public List<object> SendMessage(Message message)
        {
            return SendMessage(message, null, null);
        }
    }
}
