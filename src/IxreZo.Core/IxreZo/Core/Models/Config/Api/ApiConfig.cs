namespace IxreZo.Core.Models.Config.Api;

/// <summary>
/// Xray "api" section; no generator fills it yet.
/// </summary>
public class ApiConfig
{
}
