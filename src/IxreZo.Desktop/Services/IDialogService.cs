using System.Threading.Tasks;

namespace IxreZo.Desktop.Services;

/// <summary>
/// Shows dialogs one at a time on a DialogHost, by identifier.
/// </summary>
public interface IDialogService
{
    Task ShowDialogAsync(object content, string identifier = null!, bool isPriority = false);

    void Close(string identifier = null!);
}
