/*
 * Code-behind for the email verification page among the account pages; its constructor only loads
 * the markup.
 */
namespace IxreZo.Desktop.Views.Pages.Account {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Data;
    using Avalonia.Interactivity;
    using Avalonia.Media;
    using Avalonia.Media.TextFormatting;
    using Avalonia.Metadata;
    using Avalonia.Styling;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Avalonia.Input.Platform;
    using Avalonia.Layout;
    using Avalonia.Animation;
    using Avalonia.Media.Imaging;
    using IxreZo.Desktop.Assets;
    using IxreZo.Desktop.ViewModels.Pages.Account;
    using System.Diagnostics.CodeAnalysis;
    
    
    /// <summary>
    /// VerifyEmailView
    /// </summary>
    public partial class VerifyEmailView : UserControl {
        public VerifyEmailView() {
            // The true argument is the loadXaml flag of Avalonia's generated InitializeComponent,
            // so the markup is loaded here.
            InitializeComponent(true);
        }
    }
}
