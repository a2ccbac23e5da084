using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Domain.Enumerations;
using Galvinia.TraceNetCloud.Domain.Models;
using Galvinia.TraceNetCloud.Domain.Models.Entities.SensorEntities.Base;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class LockoutTagOutButton : LockoutTagOutButtonBase
    {
    }
}
