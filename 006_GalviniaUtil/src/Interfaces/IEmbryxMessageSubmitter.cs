/*
 * Publishes Embryx messages or raw byte data under a topic, as transient or persistent, singly or
 * in batches. Every method returns success as a bool and hands any failure back through an out
 * exception.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces;

public interface IEmbryxMessageSubmitter
{
    bool TryPublishTransientMessage(EmbryxMessage message, out Exception ex);
    bool TryPublishTransientMessages(IEnumerable<EmbryxMessage> messages, out Exception ex);
    bool TryPublishTransientData(string topic, byte[] data, out Exception ex);
    bool TryPublishPersistentMessage(EmbryxMessage message, out Exception ex);
    bool TryPublishPersistentMessages(IEnumerable<EmbryxMessage> messages, out Exception ex);
    bool TryPublishPersistentData(string topic, byte[] data, out Exception ex);
}
