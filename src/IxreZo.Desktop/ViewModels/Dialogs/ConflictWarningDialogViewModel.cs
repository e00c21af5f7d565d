using IxreZo.Desktop.Localizations;
using System.Collections.Generic;
using ReactiveUI;

namespace IxreZo.Desktop.ViewModels.Dialogs;

/// <summary>
/// View model for the conflict warning dialog.
/// </summary>
public class ConflictWarningDialogViewModel : ViewModelBase
{
    private bool _hasConflicts;
    private string _conflictMessage = string.Empty;
    private string _conflictTitle = string.Empty;
    private string _title = string.Empty;
    private string _gotItText = string.Empty;
    
    /// <summary>
    /// Gets or sets the detected conflicts.
    /// </summary>
    public List<string> DetectedConflicts
    {
        get => _detectedConflicts;
        set => this.RaiseAndSetIfChanged(ref _detectedConflicts, value);
    }

    private List<string> _detectedConflicts = new();
    
    /// <summary>
    /// Gets or sets whether conflicts were detected.
    /// </summary>
    public bool HasConflicts
    {
        get => _hasConflicts;
        set => this.RaiseAndSetIfChanged(ref _hasConflicts, value);
    }
    
    /// <summary>
    /// Gets or sets the conflict message formatted for display.
    /// </summary>
    public string ConflictMessage
    {
        get => _conflictMessage;
        set => this.RaiseAndSetIfChanged(ref _conflictMessage, value);
    }

    /// <summary>
    /// Gets or sets the conflict title.
    /// </summary>
    public string ConflictTitle
    {
        get => _conflictTitle;
        set => this.RaiseAndSetIfChanged(ref _conflictTitle, value);
    }
    
    /// <summary>
    /// True if the user opted to continue anyway despite the conflict warning.
    /// </summary>
    public bool ContinueConnection { get; private set; }

    /// <summary>
    /// Gets or sets the dialog title.
    /// </summary>
    public string Title
    {
        get => _title;
        set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    /// <summary>
    /// Gets or sets the label shown on the dismiss button (e.g. "Got it", "Noted").
    /// </summary>
    public string GotItText
    {
        get => _gotItText;
        set => this.RaiseAndSetIfChanged(ref _gotItText, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConflictWarningDialogViewModel"/> class.
    /// </summary>
    public ConflictWarningDialogViewModel(List<string> conflicts, bool isChinese = false)
    {
        DetectedConflicts = conflicts;
        // Set from the list given here; later changes to DetectedConflicts don't update
        // HasConflicts or ConflictMessage.
        HasConflicts = conflicts.Count > 0;
        GotItText = LocalizationManager.GetLocalizedString("Noted_Text");
        // One conflict per line, e.g. ["A", "B"] shows as "A" and "B" on two lines; an empty list
        // gives an empty message.
        ConflictMessage = string.Join("\n", conflicts);
        // The isChinese argument isn't read; every string comes from LocalizationManager.
        ConflictTitle = LocalizationManager.GetLocalizedString("ConflictTitle_Text");
    }
    
    /// <summary>
    /// Dismiss the warning. Connection is blocked until conflicts are resolved.
    /// </summary>
    public void OnGotIt()
    {
        // Do not set ContinueConnection = true — user must resolve conflicts first.
    }
}
