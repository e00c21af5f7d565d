/*
 * Creates page view models by passing the page name to an injected function. A null function fails
 * at construction rather than at first use.
 */
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Factories;

public class PageFactory : IPageFactory
{
    private readonly Func<PageName, PageViewModel> _pageFactory;
    
    public PageFactory(Func<PageName, PageViewModel> pageFactory)
    {
        _pageFactory = pageFactory ?? throw new ArgumentNullException(nameof(pageFactory));
    }

    public PageViewModel CreatePageViewModel(PageName pageName)
    {
        return _pageFactory(pageName);
    }
}
