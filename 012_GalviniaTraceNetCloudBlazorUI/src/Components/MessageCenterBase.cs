/*
 * Base for a Blazor message-center component that shows notification counts and marks them read.
 * On initialization it subscribes Update to the service's DataUpdated event and asks the service
 * for the view. Update copies the service's Data into MessageCenterView, clears Checked and
 * re-renders. A click calls the service's MarkRead, sets Checked and queues a re-render. The
 * totals add up the three menu items, and each item falls back to a new empty instance when the
 * view or the entry is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    public class MessageCenterBase : ComponentBase
    {
        [Inject] protected MessageCenterDataService MessageService { get; set; }
        protected MessageCenterView MessageCenterView { get; set; } = new MessageCenterView();
        /// <summary>
        /// The fallback keeps the count properties from throwing on a null view or item.
        /// </summary>
        protected MessageCenterMenuItem ActiveAlarm { get => MessageCenterView?.ActiveAlarm ?? new MessageCenterMenuItem(); }
        protected MessageCenterMenuItem AcknowledgedAlarm { get => MessageCenterView?.AcknowledgedAlarm ?? new MessageCenterMenuItem(); }

        protected MessageCenterMenuItem CommsError { get => MessageCenterView?.CommsError ?? new MessageCenterMenuItem(); }

        protected bool Checked { get; set; }

        protected int TotalNotificationCount { get => ActiveAlarm.TotalNotificationCount + AcknowledgedAlarm.TotalNotificationCount + CommsError.TotalNotificationCount; }
        protected int NewNotificationCount { get => ActiveAlarm.NewNotificationCount + AcknowledgedAlarm.NewNotificationCount + CommsError.NewNotificationCount; }     

        protected override void OnInitialized()
        {
            MessageService.DataUpdated += Update;
            // The return value is ignored; MessageCenterView changes only in Update, which reads
            // MessageService.Data when DataUpdated fires.
            MessageService.GetMessageCenterView();
        }

        protected void OnClick()
        {
            // If MarkRead throws, the exception is swallowed and Checked keeps its old value.
            try
            {
                MessageService.MarkRead();
                Checked = true;
                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);                   
                });
            }
            catch (Exception)
            {
            }
        }

        protected string GetSubText(DateTimeOffset time)
        {
            var utc = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Integer division truncates: 150 seconds gives "2 minutes ago". A future time gives a
            // negative diff, which lands in the seconds branch.
            var diff = (utc - time.ToUnixTimeMilliseconds())/1000;
            if (diff < 60) return $"{diff} seconds ago";
            else if (diff < 3600) return $"{diff/60} minutes ago";
            else if (diff < 86400) return $"{diff/3600} hours ago";
            else return $"{diff/86400} days ago";
        }

        private void Update()
        {
            MessageCenterView = MessageService.Data;
            // Checked stays true only until the next DataUpdated.
            Checked = false;
            // The event may be raised off the render thread, so InvokeAsync runs StateHasChanged
            // on the component's dispatcher.
            InvokeAsync(StateHasChanged);
        }
    }
}
