/*
 * Dialog base that fixes the "Window" host identifier, the same default that DialogService falls
 * back to.
 */
namespace IxreZo.Desktop.Controls.Dialogs;

public abstract class WindowDialogControl : DialogControl
{
    protected const string DialogIdentifier = "Window";
}
