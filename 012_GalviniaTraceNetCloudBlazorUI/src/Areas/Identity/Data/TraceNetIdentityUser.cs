/*
 * Adds a full-name field and a MessageCenterLastRead timestamp to the stock Identity user.
 */
using System;
using Microsoft.AspNetCore.Identity;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data
{
    public class TraceNetIdentityUser : IdentityUser
    {
        public string FullName { get; set; }
        public DateTimeOffset MessageCenterLastRead { get; set; }
    }
}
