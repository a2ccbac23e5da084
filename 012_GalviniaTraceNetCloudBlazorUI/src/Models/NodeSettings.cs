/*
 * Bundles the configuration of one network node for editing. It is built either empty, or from a
 * NetworkNodeSettings whose id, name and status are copied and whose type goes through
 * NodeDataHelper.ToNodeType. FileUploaders and SelectLists are never filled by the constructors;
 * they start empty.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using System;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class NodeSettings
    {
        public NodeSettings()
        {
        }

        /// <summary>
        /// Appends the source's entries to this object's own new lists, so adding to or removing
        /// from these lists does not change the source's lists.
        /// </summary>
        public NodeSettings(NetworkNodeSettings settings)
        {
            Id = settings.Id;
            Name = settings.Name;
            Type = NodeDataHelper.ToNodeType(settings.Type);
            Status = settings.Status;
            GlobalSettings.AddRange(settings.NodeSettings);
            InstalledDevices.AddRange(settings.InstalledDevices);
            Circuits.AddRange(settings.CircuitSettings);
        }

        public NodeType Type { get; } = NodeType.None;
        public List<ConfigurationSetting> GlobalSettings { get; } = new List<ConfigurationSetting>();
        public List<SerialNumberMapping> InstalledDevices { get; } = new List<SerialNumberMapping>();
        public List<CircuitSetting> Circuits { get; set; } = new List<CircuitSetting>();
        public List<FileUploadObject> FileUploaders { get; } = new List<FileUploadObject>();
        public List<SelectListObject> SelectLists { get; } = new List<SelectListObject>();
        /// <summary>
        /// Id, Name, Status and Type are get-only and are set only by the copying constructor. The
        /// empty constructor leaves them as Guid.Empty, null, the default status and None.
        /// </summary>
        public Guid Id { get; }
        public string Name { get; }
        public DeviceRegistrationStatus Status { get; }
    }
}
