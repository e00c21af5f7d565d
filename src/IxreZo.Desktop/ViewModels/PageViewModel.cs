/*
 * Base view model that records which page it stands for; a subclass fixes the page name at
 * construction.
 */
using Avalonia.Controls;

using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.ViewModels;

public class PageViewModel : ViewModelBase
{
    public PageName PageName { get; }

    protected PageViewModel(PageName pageName)
    {
        PageName = pageName;
    }
}
