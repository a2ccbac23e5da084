/*
 * Checks a Blazor Server user against the Identity store again and again. On each interval the
 * base class calls ValidateAuthenticationStateAsync, which opens a fresh service scope, resolves a
 * UserManager and compares security stamps. A false result makes the base class treat the
 * circuit's user as signed out.
 */
using System;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Galvinia.TraceNetCloud.Core.Configuration;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity;

// Server-side AuthenticationStateProvider that revalidates the security stamp for the connected user
// at the interval given by the configured login session length.
public class RevalidatingIdentityAuthenticationStateProvider<TUser>
    : RevalidatingServerAuthenticationStateProvider where TUser : class
{
    /// <summary>
    /// This provider is queried each time RevalidationInterval is read.
    /// </summary>
    public GenesisServerSettingsProvider genesisServerSettingsProvider = new GenesisServerSettingsProvider();

    private readonly IServiceScopeFactory _scopeFactory;
    private readonly IdentityOptions _options;

    public RevalidatingIdentityAuthenticationStateProvider(ILoggerFactory loggerFactory, IServiceScopeFactory scopeFactory, IOptions<IdentityOptions> optionsAccessor) : base(loggerFactory)
    {
        _scopeFactory = scopeFactory;
        _options = optionsAccessor.Value;
    }   

    protected override async Task<bool> ValidateAuthenticationStateAsync(AuthenticationState authenticationState, CancellationToken cancellationToken)
    {
        // The provider lives longer than any single request, so the scoped UserManager and its
        // database context come from a new scope that is disposed after each check.
        await using var scope = _scopeFactory.CreateAsyncScope();
        var userManager = scope.ServiceProvider.GetRequiredService<UserManager<TUser>>();

        return await ValidateSecurityStampAsync(userManager, authenticationState.User);
    }

    private async Task<bool> ValidateSecurityStampAsync(UserManager<TUser> userManager, ClaimsPrincipal principal)
    {
        var user = await userManager.GetUserAsync(principal);
        if (user is null)
        {
            // A user who was deleted since signing in fails revalidation.
            return false;
        }
        else if (!userManager.SupportsUserSecurityStamp)
        {
            // Without stamp support there is nothing to compare, so a user who still exists stays
            // valid.
            return true;
        }
        else
        {
            var principalStamp = principal.FindFirstValue(_options.ClaimsIdentity.SecurityStampClaimType);
            var userStamp = await userManager.GetSecurityStampAsync(user);
            // A stamp that has changed since the cookie was issued gives a mismatch and ends the
            // session.
            return principalStamp == userStamp;
        }
    }

    /// <summary>
    /// A session length of 30 runs a check every 30 minutes; the same value sets the cookie
    /// lifetime.
    /// </summary>
    protected override TimeSpan RevalidationInterval => TimeSpan.FromMinutes(genesisServerSettingsProvider.GetAppSettings().UserLoginSessionLength);
}
