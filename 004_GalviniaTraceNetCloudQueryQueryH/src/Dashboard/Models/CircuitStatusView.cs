/*
 * Describes one dashboard row. The positional parameters hold the circuit and panel columns of the
 * query. The settable properties get the three setting views and latest note after Dapper maps
 * them, and PowerStateOptions is set by a separate lookup.
 */
using System;
using System.Collections.Generic;

using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models
{
    public record CircuitStatusView(string LocationName, Guid CircuitId, Guid ControllerId, string ControllerType, string PanelName, Guid PanelId
        ,string CircuitName, string RegistrationStatus, bool IsAvailable)
    {
        public ProcessTagSettingView ProcessTag { get; set; }

        public PowerStateSettingView PowerState { get; set; }

        public LockoutTagOutSettingView LockoutTagOut { get; set; }

        public DeviceNoteView RecentNote { get; set; }

        /// <summary>
        /// Null when the row's ControllerType does not parse as a DeviceType.
        /// </summary>
        public IEnumerable<SettingOption> PowerStateOptions { get; set; }
    }
}
