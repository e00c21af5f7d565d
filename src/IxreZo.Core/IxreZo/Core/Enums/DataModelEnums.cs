/*
 * Defines the UI enums for language, connection status and alert kind, tagging each value with a
 * TranslationKey attribute that names its text. AlertTypeEnum.None carries no key, and
 * ConnectionStatusEnum numbers implicitly from Disconnected 0 to NoInternet 4.
 */
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Enums;

// 定义界面上使用的枚举
// - ConnectionStatusEnum
// - AlertTypeEnum
// - LanguageEnum

public enum LanguageEnum
{
    [TranslationKey("LanguageSimplifiedChinese_Text")]
    zh_Hans = 0,

    [TranslationKey("LanguageEnglish_Text")]
    en_US = 1,
}

public enum ConnectionStatusEnum
{
    [TranslationKey("ConnectDisconnect_Text")]
    Disconnected,

    [TranslationKey("ConnectConnecting_Text")]
    Connecting,

    [TranslationKey("ConnectConnected_Text")]
    Connected,

    [TranslationKey("ConnectReconnecting_Text")]
    Reconnecting,

    [TranslationKey("ConnectNoInternet_Text")]
    NoInternet
}

public enum AlertTypeEnum
{
    None,

    [TranslationKey("TunDetectedFailed")] TunDetectedFailed,

    [TranslationKey("SystemTimeDiff")] SystemTimeDiff,

    [TranslationKey("ConnectionUnstableMessage")]
    ConnectionUnstableMessage,
}
