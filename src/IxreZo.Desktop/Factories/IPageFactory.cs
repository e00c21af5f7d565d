using IxreZo.Desktop.Enums;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Factories;

/// <summary>
/// Makes the view model of a page.
/// </summary>
public interface IPageFactory
{
    PageViewModel CreatePageViewModel(PageName pageName);
}
