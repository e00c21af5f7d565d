/*
 * Two routing modes, global or rule-based, each with a translation key.
 */
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Enums
{
    public enum RoutingEnum
    {
        [TranslationKey("SettingsRoutingGlobal_Text")] Global,

        [TranslationKey("SettingsRoutingRule_Text")] Rule,
    }
}
