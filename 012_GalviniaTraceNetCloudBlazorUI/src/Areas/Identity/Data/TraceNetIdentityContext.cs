/*
 * Sets up the Entity Framework Core context for ASP.NET Core Identity over TraceNetIdentityUser
 * and seeds its tables through HasData. The seed holds three roles, the permission claims of each
 * role, one admin user, that user's own claims and its membership in the Admin role. Seeded rows
 * point at each other only through the fixed role and user ID strings, so changing a role or user
 * Id means changing every RoleId or UserId that refers to it. HasData rows reach the database
 * through migrations or EnsureCreated, so edits here take effect only once a new migration is
 * added and applied.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;

public class TraceNetIdentityContext : IdentityDbContext<TraceNetIdentityUser>
{
    /// <summary>
    /// The typed options let dependency injection hand this context the configuration registered
    /// for it, which the base Identity context passes on to Entity Framework.
    /// </summary>
    public TraceNetIdentityContext(DbContextOptions<TraceNetIdentityContext> options)
        : base(options)
    {
    }
    
    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call has to come first: it maps the Identity tables, keys and relations that
        // the seed rows below are attached to.
        base.OnModelCreating(builder);
        // HasData needs explicit key values, so role Ids are fixed strings. The ConcurrencyStamp
        // is fixed as well, so every model build yields identical seed data and migrations record
        // no changes. NormalizedName holds the upper-case name, which is the form Identity's
        // default lookup normalizer compares against.
        builder.Entity<IdentityRole>().HasData(
            new IdentityRole
            {
                Id = "303983a0-0e9f-4575-9fa3-3a290cb47e36",
                Name = "Manager",
                NormalizedName = "MANAGER",
                ConcurrencyStamp = "7a72f6cd-c4e8-40a4-89e0-4833993996fc",
            });
        builder.Entity<IdentityRole>().HasData(
            new IdentityRole
            {
                Id = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                Name = "Admin",
                NormalizedName = "ADMIN",
                ConcurrencyStamp = "d905314d-891e-4060-b208-eb768a825aba",
            });
        builder.Entity<IdentityRole>().HasData(
            new IdentityRole
            {
                Id = "ac9472d7-c38c-4b42-8805-92ec01de52e8",
                Name = "Operator",
                NormalizedName = "OPERATOR",
                ConcurrencyStamp = "13daaec7-987c-4c62-83ea-509e12134e21",
            });
        
        // The Admin role gets five claims, Ids 1 to 5, each with an empty value, so only the claim
        // type tells them apart. Role-claim Ids must be unique within their table; the next free
        // one here is 12.
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 1,
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                ClaimType = "AccountManager",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 2,
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                ClaimType = "CanAccessMonitoring",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 3,
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                ClaimType = "CanAccessOverview",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 4,
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                ClaimType = "CanChangeConfiguration",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 5,
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92",
                ClaimType = "CanChangePassword",
                ClaimValue = string.Empty
            });
        
        // The Manager role gets the same claims as Admin except AccountManager, Ids 6 to 9.
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 6,
                RoleId = "303983a0-0e9f-4575-9fa3-3a290cb47e36",
                ClaimType = "CanAccessMonitoring",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 7,
                RoleId = "303983a0-0e9f-4575-9fa3-3a290cb47e36",
                ClaimType = "CanAccessOverview",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 8,
                RoleId = "303983a0-0e9f-4575-9fa3-3a290cb47e36",
                ClaimType = "CanChangeConfiguration",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 9,
                RoleId = "303983a0-0e9f-4575-9fa3-3a290cb47e36",
                ClaimType = "CanChangePassword",
                ClaimValue = string.Empty
            });
        
        // The Operator role gets only the monitoring and overview claims, Ids 10 and 11.
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 10,
                RoleId = "ac9472d7-c38c-4b42-8805-92ec01de52e8",
                ClaimType = "CanAccessMonitoring",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityRoleClaim<string>>().HasData(
            new IdentityRoleClaim<string>
            {
                Id = 11,
                RoleId = "ac9472d7-c38c-4b42-8805-92ec01de52e8",
                ClaimType = "CanAccessOverview",
                ClaimValue = string.Empty
            });
        
        // The admin user is seeded with a fixed Id and a matching NormalizedUserName. No email or
        // phone is set, so those columns stay null until the profile is edited.
        builder.Entity<TraceNetIdentityUser>().HasData(
            new TraceNetIdentityUser
            {
                Id ="63d1ea67-c273-426a-8a91-24e46cef1666",
                UserName = "admin",
                NormalizedUserName = "ADMIN",
                FullName = "Genesis Server Admin",
                PasswordHash = "<ADMIN_PASSWORD_HASH>",
                SecurityStamp = "KNBSNJFC2KTKVG4UBIVJQLDFX6ZH526H",
                ConcurrencyStamp ="c7442d5c-66be-4fd4-a29d-5fc9c191e464",
            });
        // User claims live in their own table, so their Ids start again at 1 without clashing with
        // role claims. The admin user gets the same five claim types as the Admin role, attached
        // directly to the user.
        builder.Entity<IdentityUserClaim<string>>().HasData(
            new IdentityUserClaim<string>
            {
                Id = 1,
                ClaimType = "AccountManager",
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityUserClaim<string>>().HasData(
            new IdentityUserClaim<string>
            {
                Id = 2,
                ClaimType = "CanAccessMonitoring",
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityUserClaim<string>>().HasData(
            new IdentityUserClaim<string>
            {
                Id = 3,
                ClaimType = "CanAccessOverview",
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityUserClaim<string>>().HasData(
            new IdentityUserClaim<string>
            {
                Id = 4,
                ClaimType = "CanChangeConfiguration",
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                ClaimValue = string.Empty
            });
        builder.Entity<IdentityUserClaim<string>>().HasData(
            new IdentityUserClaim<string>
            {
                Id = 5,
                ClaimType = "CanChangePassword",
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                ClaimValue = string.Empty
            });
        // Membership rows are keyed by the pair of user and role IDs, so no Id is given. This row
        // puts the admin user in the Admin role.
        builder.Entity<IdentityUserRole<string>>().HasData(
            new IdentityUserRole<string>
            {
                UserId = "63d1ea67-c273-426a-8a91-24e46cef1666",
                RoleId = "7b69830a-708f-4e59-9ca6-6773a90a4f92"
            });
        
    }
}
