using System;
using System.Collections.Generic;
using System.ComponentModel;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Events;

namespace IxreZo.Desktop.States;

/// <summary>
/// Shared state of the main window: the routed page and its history, tray and close-button flags.
/// </summary>
public interface IWindowState : INotifyPropertyChanged
{
    PageName? CurrentPage { get; }

    Stack<PageName> PageHistory { get; }

    bool IsMinimizedToTray { get; set; }

    bool HideCloseBtn { get; set; }

    void SetCurrentPage(PageName? pageName, bool addToHistory = true);

    event EventHandler<UpdateVersionEventArgs>? PreventCloseDialog;

    void RaisePreventCloseDialog(UpdateVersionEventArgs args);
}
