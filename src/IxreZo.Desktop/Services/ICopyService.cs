using System.Threading.Tasks;
using Avalonia.Controls;

namespace IxreZo.Desktop.Services
{
    /// <summary>
    /// Copies text to the clipboard of a window.
    /// </summary>
    public interface ICopyService
    {
        Task<bool> OnCopyAsync(Window window, string content);
    }
}
