// Stand-in for the Blazor.ModalDialog package: options, parameters and results of a dialog.
using System.Collections;

namespace Blazor.ModalDialog;

public class ModalDialogOptions
{
    /// <summary>
    /// CSS class names given to the dialog box.
    /// </summary>
    public string Style { get; set; }
    public bool BackgroundClickToClose { get; set; } = true;
    public bool ShowCloseButton { get; set; } = true;
}

/// <summary>
/// Named values: passed to a dialog as its [Parameter] properties, or returned by it on Close.
/// </summary>
public class ModalDialogParameters : IEnumerable<KeyValuePair<string, object>>
{
    private readonly Dictionary<string, object> _parameters = new();

    public void Add(string name, object value) => _parameters[name] = value;

    public T Get<T>(string name) => _parameters.TryGetValue(name, out var value) ? (T)value : default;

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _parameters.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class ModalDialogResult
{
    public ModalDialogResult(bool success, ModalDialogParameters returnParameters)
    {
        Success = success;
        ReturnParameters = returnParameters ?? new ModalDialogParameters();
    }

    public bool Success { get; }
    public ModalDialogParameters ReturnParameters { get; }
}

public enum MessageBoxButtons
{
    OK,
    Ok = OK,
    YesNo,
    YesNoCancel
}

public enum MessageBoxDefaultButton
{
    Button1,
    Button2
}

public enum MessageBoxDialogResult
{
    OK,
    Yes,
    No,
    Cancel
}
