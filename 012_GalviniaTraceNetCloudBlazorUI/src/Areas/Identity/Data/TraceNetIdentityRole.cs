/*
 * Extends the Identity role type with a list of claims kept on the object.
 */
using System.Collections.Generic;
using System.Security.Claims;
using Microsoft.AspNetCore.Identity;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;

public class TraceNetIdentityRole : IdentityRole
{
    public List<Claim> Claims { get; set; }
}
