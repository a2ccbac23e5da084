/*
 * Records creation of a ProcessTag. The entity is hidden from both JSON serializers, and its id
 * and name are exposed as properties that read it on each access.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;

namespace Galvinia.TraceNetCloud.Domain.Events.ProcessTags;

public class ProcessTagCreatedEvent : DomainEventBase<ProcessTagCreatedEvent>
{
    public ProcessTagCreatedEvent(ProcessTag newProcessTag)
    {
        NewProcessTag = newProcessTag;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public ProcessTag NewProcessTag { get; }
    public Guid ProcessTagId => NewProcessTag.ProcessTagId;
    public string Name => NewProcessTag.Name;
}
