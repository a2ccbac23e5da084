/*
 * Handles the page for editing one user's name, email, phone and single role, and it requires the
 * AccountManager policy. GET loads the user given by the id value, or the signed-in user when none
 * is given, and fills InputModel with the user's fields and the names of all roles. POST rebuilds
 * that role list, validates the input and saves the profile fields through UserManager. It then
 * swaps the user's role if the selected role is not already held. On success it stores a status
 * message and redirects to ManageUsers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Pages.Account.Manage
{
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "AccountManager")]
    public class UserProfileModel :  PageModel
    {
        private readonly UserManager<TraceNetIdentityUser> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly ILogger<UserProfileModel> _logger;

        public UserProfileModel(
            UserManager<TraceNetIdentityUser> userManager,
            RoleManager<IdentityRole> roleManager,
            SignInManager<TraceNetIdentityUser> signInManager,ILogger<UserProfileModel> logger)
        {
            _userManager = userManager;
            _roleManager = roleManager;
            _logger = logger;
        }
       
        /// <summary>
        /// TempData keeps this value across the redirect, so the next page can show it once.
        /// </summary>
        [TempData]
        public string StatusMessage { get; set; }
        
        [BindProperty]
        public InputModel Input { get; set; }

        /// <summary>
        /// Roles is not posted back with the form, so OnPostAsync must rebuild it before showing
        /// the page again.
        /// </summary>
        public class InputModel
        {
            public string Username { get; set; }

            [Display(Name = "Role")]
            public SelectList Roles { get; set; } = default!;
            /// <summary>
            /// POST finds the user to edit by this posted value alone, not by the signed-in
            /// identity.
            /// </summary>
            [Required]
            public string Id { get; set; }

            [Required(ErrorMessage = "Please select a role")]
            public string SelectedRole { get; set; }

            [Required]
            [Display(Name = "Name")]
            public string FullName { get; set; }
            
            [Required]
            [EmailAddress]
            public string Email { get; set; }
            
            [Phone]
            [Display(Name = "Phone number")]
            public string PhoneNumber { get; set; }
        }

        public async Task<IActionResult> OnGetAsync(string id)
        {
            var user = new TraceNetIdentityUser();
            // An empty or blank id means the signed-in user's own profile. The id is replaced with
            // that user's Id so that the form carries it to POST.
            if (string.IsNullOrWhiteSpace(id))
            {
                user = await _userManager.GetUserAsync(User);
                id = _userManager.GetUserId(User);
            }
            else
            {
                // FirstOrDefault yields null when no user has this Id, and the check below turns
                // that into a 404.
                user = _userManager.Users.FirstOrDefault(u => u.Id == id);
            }
            if (user == null)
            {
                return NotFound($"Unable to load user with ID '{id}'.");
            }

            IQueryable<string> roles = _roleManager.Roles.Select(r => r.Name);

            // SelectedRole takes the first of the user's roles. A user in no role starts with
            // nothing selected and fails the Required check on post until a role is chosen.
            Input = new InputModel
            {
                Id = id,
                Username = user.UserName,
                FullName = user.FullName,
                Roles = new SelectList(roles),
                SelectedRole = _userManager.GetRolesAsync(user).Result?.FirstOrDefault(),
                Email = user.Email,
                PhoneNumber = user.PhoneNumber
            };

            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Rebuilt before validation, so a page shown again after invalid input still lists the
            // roles.
            IQueryable<string> roles = _roleManager.Roles.Select(r => r.Name);
            Input.Roles = new SelectList(roles);
            
            if (!ModelState.IsValid)
            {
                return Page();
            }
          
            var user = _userManager.Users.FirstOrDefault(u => u.Id == Input.Id);
            if (user == null)
            {
                return NotFound($"Unable to load user with ID '{Input.Id}'.");
            }

            // Username is not written back; only the name, email and phone change.
            user.FullName = Input.FullName;
            user.Email = Input.Email;
            user.PhoneNumber = Input.PhoneNumber;

            // When the update fails, the page is shown again with an Identity error and the role
            // is left untouched.
            var userUpdateResult = await _userManager.UpdateAsync(user);

            if (userUpdateResult.Succeeded)
            {
                _logger.LogInformation($"User updated successfully.");
            }
            else
            {
                foreach (var error in userUpdateResult.Errors)
                {
                    ModelState.AddModelError(string.Empty, error.Description);
                    return Page();
                }
            }

            // The profile is already saved at this point, so a failed role change leaves the new
            // name, email and phone in place. For example, a user in Operator who selects Manager
            // is removed from Operator and added to Manager, while selecting Operator again
            // changes nothing.
            var isInRole = _userManager.IsInRoleAsync(user, Input.SelectedRole).Result;
            if (!isInRole)
            {
                var role = _userManager.GetRolesAsync(user).Result?.FirstOrDefault();
                // A user without any role skips removal and is only added to the selected role.
                if (role != null)
                {
                    var removeResult = await _userManager.RemoveFromRoleAsync(user, role);

                    if (removeResult.Succeeded)
                    {
                        _logger.LogInformation($"User removed from role {role}.");
                    }
                    else
                    {
                        foreach (var error in removeResult.Errors)
                        {
                            ModelState.AddModelError(string.Empty, error.Description);
                            return Page();
                        }
                    }
                }

                var addRoleResult = await _userManager.AddToRoleAsync(user, Input.SelectedRole);

                if (addRoleResult.Succeeded)
                {
                    _logger.LogInformation($"User added to role {Input.SelectedRole}.");
                }
                else
                {
                    foreach (var error in addRoleResult.Errors)
                    {
                        ModelState.AddModelError(string.Empty, error.Description);
                        return Page();
                    }
                }
            }


            // Reached only when the profile update and any role change have succeeded.
            StatusMessage = "User profile has been updated";
            return RedirectToPage("ManageUsers");
        }
    }
}
