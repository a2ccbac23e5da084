/*
 * Plain field holder pairing a panel's id and name with its location's name.
 */
using System;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class PanelViewItem
    {
        public string LocationName;
        public string PanelName;
        public Guid PanelId;
    }
}
