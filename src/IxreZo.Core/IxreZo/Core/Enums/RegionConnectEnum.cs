/*
 * Region choices for connecting: all is zero, and each named region carries a translation key.
 */
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Enums;

public enum RegionConnectEnum
{
    all=0,

    [TranslationKey("RegionConnectChina_Text")]
    region_china =1,

    [TranslationKey("RegionConnectOverseas_Text")]
    region_overseas = 2,
}
