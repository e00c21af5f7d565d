namespace IxreZo.Core.Models.Data;

/// <summary>
/// The app configuration the state refers to under this name.
/// </summary>
public class Configuration
{
}
