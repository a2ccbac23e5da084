// Stand-in for the Blazor.ModalDialog package: the service that opens dialogs (IModalDialogService)
// and its registration.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Blazor.ModalDialog;

public interface IModalDialogService
{
    /// <summary>
    /// Shows TComponent in a dialog, its parameters set from parameters, and completes when the
    /// dialog closes.
    /// </summary>
    Task<ModalDialogResult> ShowDialogAsync<TComponent>(string title, ModalDialogOptions options = null, ModalDialogParameters parameters = null) where TComponent : IComponent;

    /// <summary>
    /// Without buttons given the box asks Yes or No: the callers that leave them out go on only on Yes.
    /// </summary>
    Task<MessageBoxDialogResult> ShowMessageBoxAsync(string title, string message, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1);

    /// <summary>
    /// Closes the topmost dialog.
    /// </summary>
    void Close(bool success = false, ModalDialogParameters returnParameters = null);
}

/// <summary>
/// An open dialog, as ModalDialogContainer shows it.
/// </summary>
public class OpenModalDialog
{
    internal TaskCompletionSource<ModalDialogResult> Completion { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public string Title { get; init; }
    public Type ComponentType { get; init; }
    public ModalDialogOptions Options { get; init; }
    public ModalDialogParameters Parameters { get; init; }
}

/// <summary>
/// Keeps the open dialogs of one user circuit, newest on top.
/// </summary>
public class ModalDialogService : IModalDialogService
{
    internal const string MessageBoxResultKey = "MessageBoxDialogResult";

    private readonly object _lock = new();
    private readonly List<OpenModalDialog> _dialogs = new();

    public event Action OnDialogsChanged;

    public IReadOnlyList<OpenModalDialog> Dialogs
    {
        get { lock (_lock) return _dialogs.ToList(); }
    }

    public Task<ModalDialogResult> ShowDialogAsync<TComponent>(string title, ModalDialogOptions options = null, ModalDialogParameters parameters = null) where TComponent : IComponent
        => Show(typeof(TComponent), title, options, parameters);

    public async Task<MessageBoxDialogResult> ShowMessageBoxAsync(string title, string message, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
    {
        var parameters = new ModalDialogParameters
        {
            { nameof(MessageBoxForm.Message), message },
            { nameof(MessageBoxForm.Buttons), buttons },
            { nameof(MessageBoxForm.DefaultButton), defaultButton }
        };

        var result = await Show(typeof(MessageBoxForm), title, new ModalDialogOptions { BackgroundClickToClose = false, ShowCloseButton = false }, parameters);

        // A dialog closed without a button press counts as Cancel (No when there is no Cancel).
        if (result.ReturnParameters.Any(p => p.Key == MessageBoxResultKey))
            return result.ReturnParameters.Get<MessageBoxDialogResult>(MessageBoxResultKey);

        return buttons switch
        {
            MessageBoxButtons.YesNo => MessageBoxDialogResult.No,
            MessageBoxButtons.YesNoCancel => MessageBoxDialogResult.Cancel,
            _ => MessageBoxDialogResult.OK
        };
    }

    public void Close(bool success = false, ModalDialogParameters returnParameters = null)
    {
        OpenModalDialog dialog;
        lock (_lock)
        {
            dialog = _dialogs.LastOrDefault();
            if (dialog == null)
                return;
            _dialogs.Remove(dialog);
        }

        OnDialogsChanged?.Invoke();
        dialog.Completion.TrySetResult(new ModalDialogResult(success, returnParameters));
    }

    private Task<ModalDialogResult> Show(Type componentType, string title, ModalDialogOptions options, ModalDialogParameters parameters)
    {
        var dialog = new OpenModalDialog
        {
            Title = title,
            ComponentType = componentType,
            Options = options ?? new ModalDialogOptions(),
            Parameters = parameters ?? new ModalDialogParameters()
        };

        lock (_lock) _dialogs.Add(dialog);
        OnDialogsChanged?.Invoke();
        return dialog.Completion.Task;
    }
}

public static class ModalDialogServiceCollectionExtensions
{
    /// <summary>
    /// One dialog service per user circuit; ModalDialogContainer (in the layout) shows its dialogs.
    /// </summary>
    public static IServiceCollection AddModalDialog(this IServiceCollection services)
    {
        services.AddScoped<ModalDialogService>();
        services.AddScoped<IModalDialogService>(sp => sp.GetRequiredService<ModalDialogService>());
        return services;
    }
}
