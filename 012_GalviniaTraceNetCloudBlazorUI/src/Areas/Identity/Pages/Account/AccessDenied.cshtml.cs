/*
 * Backs the access-denied page that the sign-in cookie redirects to.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Pages.Account;

public class AccessDeniedModel : PageModel
{
    public void OnGet()
    {
    }
}
