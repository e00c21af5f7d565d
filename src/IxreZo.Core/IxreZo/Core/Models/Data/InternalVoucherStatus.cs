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
    NotClaimed,
    Claimed,

    // Other names the desktop uses for the same states.
    Available = ToUse,
    NotUsed = ToUse,
    CommonAvailable = Unclaimed
}
