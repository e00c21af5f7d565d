/*
 * Base view model that adds only ReactiveUI property change notification.
 */
using ReactiveUI;

namespace IxreZo.Desktop.ViewModels;

public class ViewModelBase : ReactiveObject { }
