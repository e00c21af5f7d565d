/*
 * Holds window-level UI state shared across the app: the current page with a push-only history
 * stack, tray and close-button flags, and an event that asks the UI to show a close-prevention
 * dialog. Every property setter raises PropertyChanged so bindings refresh. The current page can
 * only be changed through SetCurrentPage, which decides whether to record the page in history.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Events;

namespace IxreZo.Desktop.States;

public class WindowState : IWindowState, INotifyPropertyChanged
{
    private PageName? _currentPage;
    private bool _isMinimizedToTray;
    private bool _hideCloseBtn;

    public PageName? CurrentPage
    {
        get => _currentPage;
        private set
        {
            _currentPage = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// Grows only through SetCurrentPage, and nothing in this class pops it, so callers that
    /// navigate back must pop it themselves.
    /// </summary>
    public Stack<PageName> PageHistory { get; } = new Stack<PageName>();

    public bool IsMinimizedToTray 
    {
        get => _isMinimizedToTray;
        set
        {
            _isMinimizedToTray = value;
            OnPropertyChanged();
        }
    }
    
    public bool HideCloseBtn 
    {
        get => _hideCloseBtn;
        set
        {
            _hideCloseBtn = value;
            OnPropertyChanged();
        }
    }

    public void SetCurrentPage(PageName? pageName, bool addToHistory = true)
    {
        var previousPage = CurrentPage;
        CurrentPage = pageName;

        // A page is pushed only when history is requested, the page is non-null and it differs
        // from the previous page. Reselecting the same page or clearing to null adds nothing:
        // selecting A and then A again pushes A once.
        if (addToHistory && CurrentPage.HasValue && CurrentPage != previousPage)
        {
            PageHistory.Push(CurrentPage.Value);
        }
    }

    public event EventHandler<UpdateVersionEventArgs>? PreventCloseDialog;

    public void RaisePreventCloseDialog(UpdateVersionEventArgs args)
    {
        PreventCloseDialog?.Invoke(this, args);
    }
    
    public event PropertyChangedEventHandler? PropertyChanged;
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
