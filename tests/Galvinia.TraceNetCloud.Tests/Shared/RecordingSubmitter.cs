using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// A broker submitter that keeps what it is given: messages (transient and persistent apart, in the
/// order sent) and transient data. Persistent data is not expected.
/// </summary>
public sealed class RecordingSubmitter : IEmbryxMessageSubmitter
{
    private readonly ConcurrentQueue<(EmbryxMessage Message, bool Persistent)> _messages = new();

    /// <summary>The transient messages.</summary>
    public IReadOnlyList<EmbryxMessage> Messages => _messages.Where(m => !m.Persistent).Select(m => m.Message).ToList();

    /// <summary>The transient and the persistent messages.</summary>
    public IReadOnlyList<EmbryxMessage> AllMessages => _messages.Select(m => m.Message).ToList();

    public ConcurrentQueue<(string Topic, byte[] Data)> Data { get; } = new();

    /// <summary>The alarm states published on a topic (transient or persistent), read back as a receiver reads them.</summary>
    public string[] Alarms(string topic) => AllMessages.Where(m => m.Topic == topic)
        .Select(m => new EmbryxMessage(m.Topic, m.Payload).Value?.ToString() ?? "").ToArray();

    public bool TryPublishTransientMessage(EmbryxMessage message, out Exception ex) => Record(new[] { message }, false, out ex);
    public bool TryPublishTransientMessages(IEnumerable<EmbryxMessage> messages, out Exception ex) => Record(messages, false, out ex);
    public bool TryPublishPersistentMessage(EmbryxMessage message, out Exception ex) => Record(new[] { message }, true, out ex);
    public bool TryPublishPersistentMessages(IEnumerable<EmbryxMessage> messages, out Exception ex) => Record(messages, true, out ex);

    public bool TryPublishTransientData(string topic, byte[] data, out Exception ex)
    {
        Data.Enqueue((topic, data));
        ex = null!;
        return true;
    }

    public bool TryPublishPersistentData(string topic, byte[] data, out Exception ex) => throw new NotSupportedException();

    private bool Record(IEnumerable<EmbryxMessage> messages, bool persistent, out Exception ex)
    {
        ex = null!;
        foreach (var message in messages) _messages.Enqueue((message, persistent));
        return true;
    }
}
