/*
 * Page shell for the welfare gifts. Start opens the login gift tab. Each tab button forwards to
 * the matching GiftPanel display method, and the back button destroys this page before showing the
 * main page.
 */
using UnityEngine;

public class WelfareGiftPage : MonoBehaviour {
    public WelfareGiftPanel GiftPanel;

    // Use this for initialization
    void Start() {
        //折回登陆页面
        OnLoginRewardBtnClick();
    }

    // Update is called once per frame
    void Update() {

    }

    void OnBackBtnClicked() {
        Common.GlobalUtils.DestroyGameObject(gameObject);
        Navigation.Instance.DisplayMainPage();
    }

    void OnRewardBtnClick() {
        GiftPanel.DisplayReward();
    }

    void OnLoginRewardBtnClick() {
        GiftPanel.DisplayLoginGift();
    }

    void OnPackGiftBtnClick() {
        GiftPanel.DisplayPackGiftPage();
    }

    void OnInviteGiftBtnClick() {
        GiftPanel.DisplayInviteGiftPage();
    }

    void OnInvitationBtnClick() {
        GiftPanel.DisplayInvitationPage();
    }
}
