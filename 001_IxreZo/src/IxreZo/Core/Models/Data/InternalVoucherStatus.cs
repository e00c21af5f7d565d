namespace IxreZo.Core.Models.Data;

/// <summary>
/// Both Unclaimed and NotClaimed exist as separate values, so check both where it matters.
/// </summary>
public enum InternalVoucherStatus
{
    ToUse,
    Used,
    Unclaimed,
    Coming,
    Expired,
    NotClaimed
}
