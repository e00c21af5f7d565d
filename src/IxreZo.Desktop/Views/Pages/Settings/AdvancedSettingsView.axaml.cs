/*
 * Drops keyboard focus from a TextBox when the pointer is pressed elsewhere in this settings view,
 * so clicking blank panel space ends text editing.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace IxreZo.Desktop.Views.Pages.Settings;

public partial class AdvancedSettingsView : UserControl
{
    public AdvancedSettingsView()
    {
        InitializeComponent();
        // Tunnel routing lets this root handler see each press before its child controls, and
        // presses already marked handled are skipped.
        AddHandler(InputElement.PointerPressedEvent, OnRootPointerPressed, RoutingStrategies.Tunnel, handledEventsToo: false);
    }

    // 点击面板的非输入区域时，若某个 TextBox 仍持有键盘焦点，则清除该焦点。
    private void OnRootPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // 1) 命中 TextBox → 触发焦点的一定是该 TextBox（TextBox 内无子控件），无需再清
        if (e.Source is Visual visual && visual.FindAncestorOfType<TextBox>(includeSelf: true) != null)
        {
            return;
        }
        // 2) 否则若仍有 TextBox 拿着焦点，强制清除。
        var focused = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement();
        if (focused is TextBox)
        {
            // The null-forgiving access holds because a focused TextBox was just found through the
            // same top level.
            TopLevel.GetTopLevel(this)!.FocusManager!.ClearFocus();
        }
    }
}
