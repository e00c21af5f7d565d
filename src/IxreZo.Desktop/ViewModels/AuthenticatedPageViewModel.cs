/*
 * Base for pages that need a signed-in user: it keeps the state manager and window state, and if
 * the user is not authenticated at construction it sends the window to the login page.
 * Construction still finishes either way.
 */
using System;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;
using IxreZo.Core.Managers;

namespace IxreZo.Desktop.ViewModels
{
    public abstract class AuthenticatedPageViewModel : PageViewModel
    {
        protected readonly IWindowState WindowState;
        public IStateManager StateManager { get; }

        protected AuthenticatedPageViewModel(
            PageName pageName, 
            IStateManager stateManager, 
            IWindowState windowState
            ) 
            : base(pageName)
        {
            StateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            WindowState = windowState ?? throw new ArgumentNullException(nameof(windowState));

            if (!StateManager.UserState.IsAuthenticated)
                WindowState.SetCurrentPage(PageName.Login, true);
        }
   }
}
