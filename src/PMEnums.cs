/// <summary>
/// Enumerations used as typed options across the program. Most members take implicit values
/// counting up from zero, so inserting a member shifts every later value. The cross promo, provider
/// priority and provider type enums set explicit numbers, so reordering their members leaves those
/// numbers unchanged.
/// </summary>
public enum LeaderboardTimeScope
{
    all,
    today,
    week,
}

/// <summary>
/// Its single member, Unknown, is value zero.
/// </summary>
public enum PMAndroidDeviceType
{
    Unknown,
}

/// <summary>
/// Values start at 1, so the default value zero names no member.
/// </summary>
public enum PMCrossPromoCreativeType
{
    fullscreen = 1,
    rect = 2,
}

/// <summary>
/// once_per_specified_time is -1 and no member is zero, so an unassigned field holds an unnamed
/// value.
/// </summary>
public enum PMCrossPromoFrequention
{
    once_per_specified_time = -1,
    everytime = 1,
    once_per_hour = 2,
    once_per_day = 3,
}

/// <summary>
/// Unknown comes first, so it is zero and the default.
/// </summary>
public enum PMDeviceType
{
    Unknown,
    iPhone1G,
    iPhone3G,
    iPhone3GS,
    iPhone4,
    iPhone4S,
    iPhone5,
    iPhone5C,
    iPhone5S,
    iPhone6,
    iPhone6Plus,
    iPodTouch1,
    iPodTouch2,
    iPodTouch3,
    iPodTouch4,
    iPodTouch5,
    iPad1,
    iPad2,
    iPad3,
    iPad4,
    iPadAir,
    iPadAir2,
    iPadMini,
    iPadMiniRetina,
    iPadMiniRetina2,
}

public enum PMFunctionality
{
    banners,
    interestitials,
    videos,
    more_games,
    offer_walls,
    interactive_icons,
    game_center,
    cash_play,
}

public enum PMGameState
{
    gameplay,
    main_menu,
    store,
}

public enum PMNResourcePlace
{
    unity_resource,
    normal_file,
    url,
}

public enum PMNResourceType
{
    texture,
    text_asset,
    mesh,
}

public enum PMPlatform
{
    ios,
    editor,
    wp8,
    android,
    amazon,
}

/// <summary>
/// Values run from 1 to 4 in member order, so comparing them as integers orders on_start before
/// never.
/// </summary>
public enum PMProviderPriority
{
    on_start = 1,
    on_idle = 2,
    on_demand = 3,
    never = 4,
}

public enum PMProviderType
{
    utility = 1,
    ad = 2,
    mix = 3,
}

public enum PMResourceType
{
    bubbles,
    resources,
}

public enum PMVideoAvailability
{
    instant,
    after_cache,
    impossible_to_verify,
}

public enum PMXmlValueType
{
    standard,
    aidem_prompt,
    sequence,
    more_games,
    other,
}

public enum PlistValueType
{
    dict_value,
    array_vaule,
    number_value,
    boolean_vaule,
    string_vaule,
    date_value,
    data_value,
}

public enum ProductName
{
    SmallCoinsPack,
    MediumCoinPack,
    BigCoinsPack,
    MegaCoinPack,
    EasyMode,
    UnlockAll,
}

/// <summary>
/// Members run row by row from upper left, giving values 0 to 8 in reading order.
/// </summary>
public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight,
}

public enum VideoManagerMetadata
{
    level,
    level_name,
    score,
}

public enum XMLFile
{
    iospluginmanager,
    androidpluginmanager,
    amazonpluginmanager,
}
