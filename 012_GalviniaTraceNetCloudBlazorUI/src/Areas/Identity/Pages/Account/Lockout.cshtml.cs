/*
 * Backs the lockout page, which anonymous users can open because a locked-out user cannot sign in.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Pages.Account;

[AllowAnonymous]
public class LockoutModel : PageModel
{
    public void OnGet()
    {
    }
}
