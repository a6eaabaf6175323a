/*
 * Drives the share panel. On wake it enables each of three share buttons from its own config flag,
 * fills in the player's lower-cased game code and invite count, and then applies a fixed layout.
 * Each click handler builds a UMShareInfo through GeneratedShare, whose text comes from config
 * with the game code filled in. It then passes that info to UMShareApi.Instance.OpenShare, whose
 * callback pops a success or failure message.
 */
using System;
using UnityEngine;
using Common;

/// <summary>
/// 分享脚本
/// </summary>

public class ShareController : MonoBehaviour
{
    public UILabel GameId;      
	public UIButton SinaWeiboBtn;        
	public UIButton TencentWeiboBtn;        
	public UIButton WechatTimelineBtn;
	public UILabel LabelInvited;    
	public Transform Bg;     
	public GameObject SharePlatforms;     
	public Transform MyInviteInfo;

    void Awake()
    {
	    SinaWeiboBtn.isEnabled = ConfigUtil.GetConfig<bool> (string.Format ("main/shareConfig/{0}/enable", "SINA_WEIBO"));
	    TencentWeiboBtn.isEnabled = ConfigUtil.GetConfig<bool> (string.Format ("main/shareConfig/{0}/enable", "TENCENT_WEIBO"));
	    WechatTimelineBtn.isEnabled = ConfigUtil.GetConfig<bool> (string.Format ("main/shareConfig/{0}/enable", "WECHAT_TIMELINE"));
	    GameId.text = GlobalData.Player.GameCode.ToLower();
	    LabelInvited.text = string.Format("已邀请了[f1d727]{0}[-]位玩家", GlobalData.Player.TotalInvitors);
        // Runs last in Awake, so its fixed positions and scale replace whatever the scene gave
        // this panel, the background and the invite info, and SharePlatforms ends up hidden.
        PlatformAdjust();

    }

    private void PlatformAdjust()
    {
        transform.localPosition = new Vector3(0, -175, 0);
        SharePlatforms.SetActive(false);
        Bg.localScale = new Vector3(690, 150, 1);
        Bg.localPosition = new Vector3(354, 24, 1);
        MyInviteInfo.localPosition = new Vector3(0, 75, 0);
    }
    private UMShareInfo GeneratedShare(UMShareApi.SharePlatform platform)
    {
	    string configKey = null;
		switch (platform) {
			case UMShareApi.SharePlatform.SinaWeibo:
			configKey = "SINA_WEIBO";
				break;
			case UMShareApi.SharePlatform.TencentWeibo:
				configKey = "TENCENT_WEIBO";
				break;
			case UMShareApi.SharePlatform.WechatTimeline:
				configKey = "WECHAT_TIMELINE";
				break;
		}
		// A platform outside the three handled cases leaves configKey null and gets an info with
		// only the platform set, with no content or image.
		if (string.IsNullOrEmpty (configKey)) {
			return new UMShareInfo (platform, false, null);
		}
		var shareInfo = new UMShareInfo(platform, false, null);

	    // The configured text uses |#| as a placeholder, and every occurrence is replaced with the
	    // code already shown in GameId, so Awake must have filled that label first.
	    shareInfo.Content = ConfigUtil.GetConfig<string>(string .Format("main/shareConfig/{0}/desc", configKey)).Replace("|#|",GameId.text);
	    shareInfo.ImgUrl = ConfigUtil.GetConfig<string>(string.Format("main/shareConfig/{0}/pic", configKey));
		// Only the WeChat timeline share gets a click URL from config; the two weibo shares carry
		// only content and an image.
		if (platform == UMShareApi.SharePlatform.WechatTimeline) {
			shareInfo.ClickUrl = ConfigUtil.GetConfig<string>(string.Format("main/shareConfig/{0}/navUrl", configKey));
		}
	    return shareInfo;
    }
    private void OnShareToSinaWeiboClicked()
    {
		UMShareApi.Instance.OpenShare(GeneratedShare(UMShareApi.SharePlatform.SinaWeibo),
			delegate(UMShareResult result) {
				MessageBox.PopupMessage(result.Result ? "分享成功" : "分享失败");
			});
		}

    private void OnShareToTencentWeiboClicked()
    {
		UMShareApi.Instance.OpenShare(GeneratedShare(UMShareApi.SharePlatform.TencentWeibo),
			delegate(UMShareResult result) {
				MessageBox.PopupMessage(result.Result ? "分享成功" : "分享失败");
			});
		}

    private void OnShareToWeChatTimelineClicked()
    {
		UMShareApi.Instance.OpenShare(GeneratedShare(UMShareApi.SharePlatform.WechatTimeline),
			delegate(UMShareResult result) {
				MessageBox.PopupMessage (result.Result ? "分享成功" : "分享失败");
			});
	}
	}
