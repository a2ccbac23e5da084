/*
 * Lists every Identity user, sorted by user name, for callers who meet the AccountManager policy.
 * The sort runs in the UserManager query, and ToList loads the users once per GET.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Pages.Account.Manage
{
    /// <summary>
    /// The users, each linking to its UserProfile page; UserProfile returns here after a save.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "AccountManager")]
    public class ManageUsersModel : PageModel
    {
        private readonly UserManager<TraceNetIdentityUser> _userManager;

        public ManageUsersModel(UserManager<TraceNetIdentityUser> userManager)
        {
            _userManager = userManager;
        }

        /// <summary>
        /// TempData carries the status message across the redirect from UserProfile, so it shows
        /// once here and is then cleared.
        /// </summary>
        [TempData]
        public string StatusMessage { get; set; }

        public List<TraceNetIdentityUser> Users { get; set; }

        public void OnGet()
        {
            Users = _userManager.Users.OrderBy(u => u.UserName).ToList();
        }
    }
}
