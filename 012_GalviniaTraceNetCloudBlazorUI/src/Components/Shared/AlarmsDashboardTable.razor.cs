namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
  public partial class AlarmsDashboardTable : AlarmsDashboardTableBase
  {

  }
}
