namespace IxreZo.Core.Models.Enums;

/// <summary>
/// Stream security, written lower-cased.
/// </summary>
public enum SecurityEnum
{
    Tls,
    Reality
}
