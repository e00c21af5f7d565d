/*
 * Declares the page set as an enum and pairs each member with a resource-key string through the
 * TranslationKey attribute, so the key can be read from the member's metadata.
 */
using IxreZo.Core.Attributes;

namespace IxreZo.Desktop.Enums;

/// <summary>
/// Pages the main window routes to; each names the resource key of its title.
/// </summary>
public enum PageName
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order (Login 0, Register 1, through
    /// AdvancedSettings 17), so inserting or reordering members renumbers every member after that
    /// point.
    /// </summary>
    [TranslationKey("PageLogin_Text")] Login,
    [TranslationKey("PageRegister_Text")] Register,
    [TranslationKey("CheckAPIStatus_Text")] APIStatus,
    [TranslationKey("PageServer_Text")] Server,
    [TranslationKey("PagePurchase_Text")] Purchase,
    [TranslationKey("PageVoucher_Text")] Voucher,
    [TranslationKey("PageProfile_Text")] Profile,
    [TranslationKey("PageSettings_Text")] Settings,
    [TranslationKey("PageAccount_Text")] Account,
    [TranslationKey("PageEmail_Text")] Email,
    [TranslationKey("PageDevice_Text")] Device,
    [TranslationKey("PageReferFriends_Text")] ReferFriends,
    [TranslationKey("PageRouting_Text")] Routing,
    [TranslationKey("PageLanguage_Text")] Language,
    [TranslationKey("PageRegion_Text")] Region,
    [TranslationKey("PageConnectivityCheck_Text")] ConnectivityCheck,
    [TranslationKey("PageConnectionMode_Text")] ConnectionMode,
    [TranslationKey("PageAdvancedSettings_Text")] AdvancedSettings,
}
