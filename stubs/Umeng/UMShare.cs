// Stand-in of the Umeng share API for running the game's scripts outside Unity (not Umeng's code); a share answers a plain result at once.
using System;

public class UMShareApi
{
    public enum SharePlatform { SinaWeibo, TencentWeibo, WechatTimeline }

    public static readonly UMShareApi Instance = new UMShareApi();

    // The share goes through.
    public void OpenShare(UMShareInfo info, Action<UMShareResult> callback)
    {
        if (callback != null) callback(new UMShareResult { Result = true });
    }
}

public class UMShareInfo
{
    public string Content, ImgUrl, ClickUrl;
    public UMShareInfo(UMShareApi.SharePlatform platform, bool editable, object extra) { }
}

public class UMShareResult
{
    public bool Result;
}
