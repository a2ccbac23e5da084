using System;
using Microsoft.AspNetCore.Components.Authorization;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.BlazorUI.Security;

public class UserProvider : IUserProvider
{
    private readonly AuthenticationStateProvider _authenticationStateProvider;
    private bool _manuallySet;
    private string _username = string.Empty;

    public UserProvider(AuthenticationStateProvider authenticationStateProvider)
    {
        _authenticationStateProvider = authenticationStateProvider;
    }

    public string GetUserName()
    {
        try
        {
            // Authentication state is looked up once; after that the cached name is returned, and
            // a manually set name is never overwritten.
            if (!_manuallySet && string.IsNullOrWhiteSpace(_username))
            {
                var task = _authenticationStateProvider.GetAuthenticationStateAsync();
                // Blocks on the async result. If it fails or yields no name, the username stays
                // empty or null and the lookup is retried on the next call.
                AuthenticationState authState = task.Result;
                _username = authState?.User?.Identity?.Name!;
            }
        }
        catch (Exception)
        {
            //  Ignore exceptions -- we may not have a username, but we don't want to crash the app. We positively
            //  don't want to crash the web site when users are getting errors.
        }
        return _username;
    }

    /// <summary>
    /// Sets a fixed name that takes precedence over the authentication state from then on.
    /// </summary>
    public void SetUserName(string username)
    {
        _username = username;
        _manuallySet = true;
    }
}
