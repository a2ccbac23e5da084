/*
 * Policy names in one place; each string must match the name IdentityHostingStartup registers, as
 * ManageUsersModel's literal "AccountManager" does.
 */
namespace Galvinia.TraceNetCloud.BlazorUI;

/// <summary>
/// Names of the claim-based policies IdentityHostingStartup adds.
/// </summary>
public static class AuthorizationPolicyNames
{
    public const string AccountManager = "AccountManager";
    public const string CanChangePassword = "CanChangePassword";
    public const string CanChangeConfiguration = "CanChangeConfiguration";
    public const string CanAccessMonitoring = "CanAccessMonitoring";
    public const string CanAccessOverview = "CanAccessOverview";
}
