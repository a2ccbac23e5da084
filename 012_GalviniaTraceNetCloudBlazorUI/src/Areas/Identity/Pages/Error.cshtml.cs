/*
 * Backs the Identity error page and supplies a request id to show.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Diagnostics;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Pages;

[AllowAnonymous]
[ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
public class ErrorModel : PageModel
{
    public string RequestId { get; set; }

    public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);

    public void OnGet()
    {
        // Uses the current Activity id, or the request's TraceIdentifier when no Activity is
        // running.
        RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier;
    }
}
