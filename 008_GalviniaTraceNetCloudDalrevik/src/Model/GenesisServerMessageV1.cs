/*
 * Base for messages whose dotted topic reads application.version.messageType.objectType. The
 * constructor rejects any topic that does not start with GenesisServer and v1, compared
 * case-insensitively, and keeps the last two parts for subclasses such as the domain-event
 * message.
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Core;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

public abstract class GenesisServerMessageV1 : GalviniaMessage
{
    public const string ApplicationName = "GenesisServer";
    public const string Version = "v1";

    protected GenesisServerMessageV1(string topic, string payload, long unixTimestamp = 0,
        Task ack = null, Task nack = null)
        : base(topic, payload, unixTimestamp, ack, nack)
    {
        var (topicPrefixApp, topicPrefixVersion, messageType, objectType) = SplitTopic(topic);

        if (!ApplicationName.Equals(topicPrefixApp, StringComparison.InvariantCultureIgnoreCase) ||
            !Version.Equals(topicPrefixVersion, StringComparison.InvariantCultureIgnoreCase))
            throw new ArgumentException("Invalid topic: " + topic, nameof(topic));

        MessageTypeName = messageType;
        ObjectTypeName = objectType;
    }

    public virtual string MessageTypeName { get; }
    public virtual string ObjectTypeName { get; }

    /// <summary>
    /// Empty segments are dropped, so "GenesisServer..v1.DomainEvent.X" splits like the single-dot
    /// form. Fewer than four parts throws IndexOutOfRangeException, and parts after the fourth are
    /// ignored.
    /// </summary>
    protected static (string ApplicationName, string Version, string MessageType, string ObjectType) SplitTopic(
        string topic)
    {
        var parts = topic.Split('.', StringSplitOptions.RemoveEmptyEntries);
        return (parts[0], parts[1], parts[2], parts[3]);
    }
}
