namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class AlarmBadge : AlarmBadgeBase
    {
    }
}
