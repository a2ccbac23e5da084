/*
 * Accepts Embryx messages for enqueuing, either one at a time or as a batch.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces
{
    public interface IEmbryxMessageCollector
    {
        void EnqueueMessage(EmbryxMessage message);
        void EnqueueMessages(IEnumerable<EmbryxMessage> messages);
    }

}
