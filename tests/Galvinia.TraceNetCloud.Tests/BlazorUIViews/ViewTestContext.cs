using Blazor.ModalDialog;
using Bunit;
using Bunit.TestDoubles;
using Galvinia.TraceNetCloud.BlazorUI.IoC;
using Galvinia.TraceNetCloud.BlazorUI.Security;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Tests.Shared;
using MatBlazor;
using Microsoft.Extensions.DependencyInjection;
using Tewr.Blazor.FileReader;

namespace Galvinia.TraceNetCloud.Tests.BlazorUIViews;

/// <summary>
/// The web program's services as Program.AddServices wires them (without the ASP.NET Core host
/// pieces: Razor pages, the Blazor hub, controllers), bUnit's signed-in operator in place of the
/// Identity state provider, and the layout's dialog container; only the command and query handlers
/// a view reaches are replaced.
/// </summary>
public abstract class ViewTestContext : TestContext
{
    protected ViewTestContext()
    {
        Services.AddLogging();
        Services.AddMemoryCache();
        Services.AddConfiguration();
        Services.AddLibraryServices();
        Services.AddBlazorServices();
        Services.AddScoped<IUserProvider, UserProvider>();
        Services.AddMatToaster();
        Services.AddModalDialog();
        Services.AddFileReaderService();
        Authorization = this.AddTestAuthorization().SetAuthorized("operator");
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected TestAuthorizationContext Authorization { get; }

    protected Recorder<T> Record<T>(Action<T>? onHandle = null) where T : ICommand
    {
        var recorder = new Recorder<T>(onHandle);
        Services.AddSingleton<ICommandHandler<T>>(recorder);
        return recorder;
    }

    protected void Answer<TQuery, TReturn>(Func<TQuery, TReturn> answer) where TQuery : IQuery
        => Services.AddSingleton<IQueryHandler<TQuery, TReturn>>(new QueryAnswer<TQuery, TReturn>(answer));

    /// <summary>
    /// Renders the dialog container and opens TDialog through the dialog service, as the views do.
    /// </summary>
    protected (IRenderedComponent<ModalDialogContainer> Container, Task<ModalDialogResult> Result) Open<TDialog>(string title, ModalDialogParameters parameters)
        where TDialog : Microsoft.AspNetCore.Components.IComponent
    {
        var container = RenderComponent<ModalDialogContainer>();
        Task<ModalDialogResult> result = null!;
        container.InvokeAsync(() => result = Services.GetRequiredService<IModalDialogService>()
            .ShowDialogAsync<TDialog>(title, new ModalDialogOptions { Style = "liquid-modal-dialog alarm-modal-body", BackgroundClickToClose = false }, parameters));
        return (container, result);
    }
}

public sealed class QueryAnswer<TQuery, TReturn>(Func<TQuery, TReturn> answer) : IQueryHandler<TQuery, TReturn> where TQuery : IQuery
{
    public TReturn Handle(TQuery query) => answer(query);
}
