/*
 * Event data that carries the purchase URL to open.
 */
namespace IxreZo.Desktop.Events;

public class OpenPurchasePackageEventArgs(string purchaseUrl) : EventArgs
{
    public string PurchaseUrl { get; set; } = purchaseUrl;
}
