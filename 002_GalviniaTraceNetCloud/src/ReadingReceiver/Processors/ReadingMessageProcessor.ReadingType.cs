using System;
using System.Linq;
using System.Reflection;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Processors;

public partial class ReadingMessageProcessor
{
    /// <summary>
    /// The topic's properties name the reading type (case-insensitive, e.g. "temperature" or
    /// "groundcurrent"); the type's reading metadata must give the message's subject as its topic
    /// subject. Anything else is not a reading this receiver stores.
    /// </summary>
    private static bool GetReadingType(EmbryxMessage message, out EmbryxReadingType readingType)
    {
        readingType = EmbryxReadingType.None;

        var name = Enum.GetNames<EmbryxReadingType>()
            .FirstOrDefault(n => n.Equals(message.Properties, StringComparison.OrdinalIgnoreCase));
        if (name is null) return false;

        // The metadata is read from the named member, as LimiterReading shares its value with None.
        var metadata = typeof(EmbryxReadingType).GetField(name)!.GetCustomAttribute<EmbryxReadingMetadataAttribute>();
        if (metadata is null || !metadata.TopicSubject.Equals(message.Subject, StringComparison.OrdinalIgnoreCase))
            return false;

        readingType = Enum.Parse<EmbryxReadingType>(name);
        return true;
    }
}
