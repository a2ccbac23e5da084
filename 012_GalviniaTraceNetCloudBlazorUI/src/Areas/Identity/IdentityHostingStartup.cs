/*
 * Registers ASP.NET Core Identity when the host starts. This covers a SQL Server user and role
 * store, password, lockout and user-name rules, the sign-in cookie, and claim-based authorization
 * policies. The connection string and the cookie lifetime in minutes both come from the settings
 * read through the genesisServerSettingsProvider field.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Microsoft.AspNetCore.Components.Server.Circuits;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity;

public class IdentityHostingStartup : IHostingStartup
{
    public GenesisServerSettingsProvider genesisServerSettingsProvider = new GenesisServerSettingsProvider();

    public void Configure(IWebHostBuilder builder)
    {
        builder.ConfigureServices((context, services) =>
        {
            // The context and its options are both scoped, so each request or circuit scope gets
            // its own context.
            services.AddDbContext<TraceNetIdentityContext>(options =>
                options.UseSqlServer(genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.TraceNetIdentityContextConnection.Decrypt()), ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            services.AddDefaultIdentity<TraceNetIdentityUser>()
                .AddRoles<IdentityRole>()
                .AddEntityFrameworkStores<TraceNetIdentityContext>();

            services.Configure<IdentityOptions>(options =>
            {
                // Password settings.
                options.Password.RequireDigit = true;
                options.Password.RequireLowercase = true;
                options.Password.RequireNonAlphanumeric = true;
                options.Password.RequireUppercase = true;
                // Together these rules accept "Abc1!x" but reject "abc123", which lacks an
                // upper-case letter and a symbol.
                options.Password.RequiredLength = 6;
                options.Password.RequiredUniqueChars = 1;

                // Lockout settings.
                options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(5);
                // Five failed sign-ins in a row lock the account for five minutes, and this
                // applies to newly created users as well.
                options.Lockout.MaxFailedAccessAttempts = 5;
                options.Lockout.AllowedForNewUsers = true;

                // User settings.
                options.User.AllowedUserNameCharacters =
                "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789._";
                // "ops.user_1" is a valid user name but "ops-user" is not, and each e-mail may
                // belong to one account only.
                options.User.RequireUniqueEmail = true;
            });

            services.ConfigureApplicationCookie(options =>
            {
                options.Cookie.HttpOnly= true;
                options.Cookie.IsEssential = true;
                options.SlidingExpiration = true;
                // With sliding expiration, a session length of 30 keeps an active user signed in,
                // renewing the cookie once more than half of the 30 minutes has passed.
                options.ExpireTimeSpan = TimeSpan.FromMinutes(genesisServerSettingsProvider.GetAppSettings().UserLoginSessionLength);
                options.LoginPath = "/Identity/Account/Login";
                // Signed-in users who fail a policy are sent here, while unauthenticated ones go
                // to LoginPath.
                options.AccessDeniedPath = "/Identity/Account/AccessDenied";
            });

            services.AddAuthorization(options =>
            {
                // Each policy only requires a claim of the same name, whatever its value.
                options.AddPolicy("AccountManager",
                    policy => policy.RequireClaim("AccountManager"));

                options.AddPolicy("CanChangePassword",
                    policy => policy.RequireClaim("CanChangePassword"));

                options.AddPolicy("CanChangeConfiguration",
                    policy => policy.RequireClaim("CanChangeConfiguration"));

                options.AddPolicy("CanAccessMonitoring", policy =>
                    policy.RequireClaim("CanAccessMonitoring"));
                
                options.AddPolicy("CanAccessOverview", policy =>
                    policy.RequireClaim("CanAccessOverview"));
            });
        });
    }
}
