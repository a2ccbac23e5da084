/*
 * Frames every page. On initialization it reads the product version from the assembly file, tests
 * the database connection string once and subscribes to app messages, which it shows as toasts.
 * Rendering always places the toast and modal containers first. A failed connection test then
 * replaces everything else with a redirect to the connection error page. Otherwise authorized
 * users get the warning bar, navigation, page body and version footer, and anonymous users are
 * redirected to login.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MatBlazor;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using System.Diagnostics;

namespace Galvinia.TraceNetCloud.BlazorUI.Shared
{
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Static, so every layout instance shares the value, and it stays "v" until some
        /// OnInitialized finds a product version.
        /// </summary>
        public static string Version = "v";

        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Inject]
        protected IAppMessageService AppMessageService { get; set; }

        [Inject]
        protected IConnectionStringTester connectionStringValidator { get; set; }

        /// <summary>
        /// Both fields are set only in OnInitialized, so a connection that recovers later goes
        /// unnoticed until a new layout instance initializes; errorMessage is handed to the error
        /// redirect.
        /// </summary>
        private bool validConnectionString;
        private string errorMessage;

        protected override void OnInitialized()
        {
            var info = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
            // Keeps the text before any plus sign, so "1.4.2+build7" becomes "1.4.2" and Version
            // becomes "v1.4.2"; a null ProductVersion leaves Version unchanged.
            var version = info.ProductVersion?.Split("+").FirstOrDefault();

            if (version != null)
                Version = $"v{version}";

            validConnectionString = connectionStringValidator.TryTestConnectionString(out errorMessage);
            AppMessageService.OnAppMessageReceived += DisplayAppMessage;
        }

        protected void DisplayAppMessage(AppMessage message)
        {
            // Parses by enum name, case-sensitively, so "Success" maps to MatToastType.Success,
            // while "success" or an unknown name falls back to Info.
            bool success = Enum.TryParse(message.MessagePriority, out MatToastType priority);
            Toaster.Add(message.MessageText, success ? priority : MatToastType.Info, message.MessageHeader, null, null);
        }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MatToastContainer>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n");
            __builder.OpenComponent<Blazor.ModalDialog.ModalDialogContainer>(2);
            __builder.CloseComponent();

            // The early return skips AuthorizeView entirely, so with a bad connection string
            // neither the layout nor the login redirect renders, whatever the user's
            // authentication state.
            if (!validConnectionString)
            {
                __builder.OpenComponent<RedirectToDbConnectionError>(3);
                __builder.AddComponentParameter(4, "ErrorMessage", errorMessage);
                __builder.CloseComponent();
                return;
            }

            __builder.OpenComponent<AuthorizeView>(5);
            __builder.AddAttribute(6, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) =>
            {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "main");
                __builder2.OpenComponent<WarningBar>(9);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(10, "\r\n                ");
                __builder2.OpenElement(11, "header");
                __builder2.AddAttribute(12, "class", "navigation-bar sticky-top");
                __builder2.OpenComponent<NavMenu>(13);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(14, "\r\n                ");
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "content p-4");
                __builder2.AddContent(17, Body);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(18, "\r\n                ");
                __builder2.OpenElement(19, "footer");
                __builder2.AddAttribute(20, "class", "footer");
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "float-left");
                // Adds a 70px top margin only when the current absolute URI contains "Dashboard"
                // (case-sensitive); otherwise the style holds an empty declaration between two
                // semicolons.
                __builder2.AddAttribute(23, "style", "padding-left:50px; " + (NavigationManager.Uri.Contains("Dashboard") ? "margin-top:70px" : "") + "; pointer-events: none;");
                __builder2.AddContent(24, Version);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();

            }
            ));
            __builder.AddAttribute(25, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) =>
            {
                __builder2.OpenComponent<RedirectToLogin>(26);
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
