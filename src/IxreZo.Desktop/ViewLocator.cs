/*
 * Maps a view model to its view by swapping "ViewModel" for "View" in the type's full name,
 * creating that type by reflection and giving it the view model as DataContext.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop;

public class ViewLocator : IDataTemplate
{
    public Control Build(object? data)
    {
        if (data is null)
            return new TextBlock { Text = "data was null" };
        
        // Every occurrence is replaced, so a name like X.ViewModels.MainViewModel becomes
        // X.Views.MainView. Without an assembly name, Type.GetType searches only this assembly and
        // the core library.
        var name = data.GetType().FullName!.Replace("ViewModel", "View", StringComparison.Ordinal);
        var type = Type.GetType(name);

        if (type != null)
        {
            // The view type needs a public parameterless constructor.
            var control = (Control)Activator.CreateInstance(type)!;
            control.DataContext = data;
            return control;
        }
        else
        {
            return new TextBlock { Text = "type was not found: " + name };
        }
    }
        
    public bool Match(object? data)
    {
        // Only ViewModelBase instances are handled by this template.
        return data is ViewModelBase;
    }
}
