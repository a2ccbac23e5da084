using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Services;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class LockoutTagOutButton : LockoutTagOutButtonBase
    {
    }
}
