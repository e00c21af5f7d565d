/*
 * Resolves the page factory from the app's container and checks that every PageName value yields a
 * view model reporting that same page, with a user set first so that account pages can be made.
 */
using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Factories;
using Xunit;

namespace IxreZo.Desktop.Tests;

public class PageFactoryTests
{
    [AvaloniaFact]
    public void Container_makes_every_page_the_shell_routes_to()
    {
        var factory = App.Services.GetRequiredService<IPageFactory>();
        // The account pages are reached only when signed in.
        App.Services.GetRequiredService<IStateManager>().UserState.SetUser(new User { Email = "user@example.com" });

        foreach (var page in Enum.GetValues<PageName>())
        {
            Assert.Equal(page, factory.CreatePageViewModel(page).PageName);
        }
    }
}
