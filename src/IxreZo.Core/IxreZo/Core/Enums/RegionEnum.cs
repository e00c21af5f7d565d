/*
 * Region filter: all is zero, and the two regions carry translation keys.
 */
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Enums;

public enum RegionEnum
{
    all=0,

    [TranslationKey("RegionChina_Text")] region_china =1,

    [TranslationKey("RegionOverseas_Text")] region_overseas=2,
}
