using System.Collections.Generic;

/// <summary>
/// Texts of the match end reasons (ResultDataInfo.gameOverReasonID), as LanguageManager keys.
/// </summary>
public static class WinReasonStr
{
    public static List<string> winReasonStrList = new List<string>
    {
        "错误原因", "主裁判手动判定胜负", "基地被摧毁", "时间到，按总剩余血量判定", "队员全部阵亡", "时间到，按基地血量判定",
        "时间到，按队员存活率判定", "基地掉线时间过长", "占领5个机关立柱获胜",
    };
}
