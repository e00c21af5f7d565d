namespace Evlalor.Types;

/// <summary>
/// Enum of products.
/// </summary>
public enum ProductLevel
{
    /// <summary>
    /// Level COMBO_A
    /// </summary>
    Combo_A = 0,
    /// <summary>
    /// Level COMBO_B
    /// </summary>
    Combo_B = 1,
    /// <summary>
    /// Level COMBO_C
    /// </summary>
    Combo_C = 2,
    /// <summary>
    /// Level COMBO_D
    /// </summary>
    Combo_D = 3,
}

/// <summary>
/// Vip product level enum.
/// </summary>
public enum VipProductLevel
{
    ///<summary>
    /// No VIP Level Permission.
    ///</summary>
    None = 0,
    ///<summary>
    /// Level A combo.
    ///</summary>
    A = 1,
    ///<summary>
    /// Level B combo.
    ///</summary>
    B = 2,
    ///<summary>
    /// Level C combo.
    ///</summary>
    C = 3,
    ///<summary>
    /// Level D combo.
    ///</summary>
    D = 4,
}

/// <summary>
/// Period Unit of product combo.
/// </summary>
public enum Period
{
    ///<summary>
    /// Day.
    ///</summary>
    Day = 0,
    ///<summary>
    /// Week.
    ///</summary>
    Weekly = 1,
    ///<summary>
    /// Month.
    ///</summary>
    Monthly = 2,
    ///<summary>
    /// Year.
    ///</summary>
    Yearly = 3,
    ///<summary>
    /// Hourly.
    ///</summary>
    Hourly = 4,
	///<summary>
    /// Minutely.
    ///</summary>
    Minutely = 5,
}

/// <summary>
/// Enum of net work flow.
/// </summary>
public enum FlowUnit
{
    /// <summary>
    /// Level BYTE
    /// </summary>
    BYTE = 0,
    /// <summary>
    /// Level MBYTE
    /// </summary>
    MBYTE = 1,
    /// <summary>
    /// Level GBYTE
    /// </summary>
    GBYTE = 2,
}

/// <summary>
/// Enum of app channel.
/// </summary>
public enum AppChannel
{
    /// <summary>
    /// Official channel
    /// </summary>
    None = 0,	
    /// <summary>
    /// Channel of android .apk
    /// </summary>
    APK_HOME = 1,
    /// <summary>
    /// Channel of google play.
    /// </summary>
    GOOGLE_PLAY = 2,
    /// <summary>
    /// Channel of apple store.
    /// </summary>
    APPLE_STORE = 3,
    /// <summary>
    /// Channel of windows os.
    /// </summary>
    WINDOWS = 4,
    /// <summary>
    /// Channel of macos.
    /// </summary>
    MACOS = 5,
    /// <summary>
    /// Channel of website
    /// </summary>
    WEB = 6,
    /// <summary>
    /// Channel of apple store china.
    /// </summary>
    APPLE_STORE_CHINA = 7,
}

/// <summary>
///  Enum of product unit.
/// </summary>
public enum ProductUnit
{
	/// <summary>
    /// Level Month
    /// </summary>
    Month = 0,
    /// <summary>
    /// Level All
    /// </summary>
    All = 1,
}

/// <summary>
///  Enum of order payment source.
/// </summary>
public enum Source
{
    /// <summary>
    /// Payment source of none
    /// </summary>
    SOURCE_NONE = 0,
    /// <summary>
    /// Payment source of website
    /// </summary>
    SOURCE_WEB = 1,
    /// <summary>
    /// Payment source of app
    /// </summary>
    SOURCE_APP = 2,
}

/// <summary>
/// Enum of vip type.
/// </summary>
public enum VipType
{
    /// <summary>
    /// Type of default.
    /// </summary>
    DEFAULT = 0,
    /// <summary>
    /// Type of vip.
    /// </summary>
    VIP = 1,
    /// <summary>
    /// Type of svip.
    /// </summary>
    SVIP = 2,
}
