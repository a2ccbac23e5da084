// Stand-in for the MatBlazor package: the toaster service (IMatToaster) and its registration.
using Microsoft.Extensions.DependencyInjection;

namespace MatBlazor;

public enum MatToastType
{
    Primary,
    Success,
    Danger,
    Info,
    Dark
}

/// <summary>
/// One toast on screen.
/// </summary>
public class MatToast
{
    public string Message { get; set; }
    public MatToastType Type { get; set; }
    public string Title { get; set; }
    public string Icon { get; set; }
    /// <summary>
    /// How long the toast stays before it closes by itself; zero keeps it until clicked.
    /// </summary>
    public int VisibleStateDuration { get; set; } = 5000;
}

public interface IMatToaster
{
    IReadOnlyList<MatToast> Toasts { get; }
    event Action OnToastsUpdated;
    MatToast Add(string message, MatToastType type, string title = null, string icon = null, Action<MatToast> configure = null);
    void Remove(MatToast toast);
}

/// <summary>
/// Keeps the toasts of one user circuit; MatToastContainer shows them. Add may be called from any
/// thread.
/// </summary>
public class MatToaster : IMatToaster
{
    private readonly object _lock = new();
    private readonly List<MatToast> _toasts = new();

    public event Action OnToastsUpdated;

    public IReadOnlyList<MatToast> Toasts
    {
        get { lock (_lock) return _toasts.ToList(); }
    }

    public MatToast Add(string message, MatToastType type, string title = null, string icon = null, Action<MatToast> configure = null)
    {
        var toast = new MatToast { Message = message, Type = type, Title = title, Icon = icon };
        configure?.Invoke(toast);

        lock (_lock) _toasts.Add(toast);
        OnToastsUpdated?.Invoke();

        if (toast.VisibleStateDuration > 0)
        {
            _ = Task.Delay(toast.VisibleStateDuration).ContinueWith(_ => Remove(toast));
        }

        return toast;
    }

    public void Remove(MatToast toast)
    {
        bool removed;
        lock (_lock) removed = _toasts.Remove(toast);
        if (removed) OnToastsUpdated?.Invoke();
    }
}

public static class MatToasterServiceCollectionExtensions
{
    /// <summary>
    /// One toaster per user circuit.
    /// </summary>
    public static IServiceCollection AddMatToaster(this IServiceCollection services)
    {
        services.AddScoped<IMatToaster, MatToaster>();
        return services;
    }
}
