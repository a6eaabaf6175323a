/*
 * Redeems the CD-KEY typed into CDKeyValue. An empty field only shows a message. Otherwise the
 * click is tracked, a blocking waiting overlay is shown and the key is sent to the server.
 */
using UnityEngine;

public class CDKeyController : MonoBehaviour {
    public UILabel CDKeyValue;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    void OnConfirmBtnClicked() {
        if (string.IsNullOrEmpty(CDKeyValue.text)) {
            MessageBox.PopupMessage("CD-KEY 不能为空");
            return;
        }
        Common.DataTracking.SendBtnClickEvent("cdkey",Common.TrackingModule.福利);
        Waiting.Display(-1);
        Common.RemoteClient.Instance.GetActivityAwdByCdkey(
            CDKeyValue.text,
            result => {
                // The overlay is removed on every reply. The field is cleared and the rewards are
                // shown only on success, so after a failure the key stays in the field and can be
                // edited.
                Waiting.RemoveAll();
                if (result.IsSuccess) {
                    CDKeyValue.text = string.Empty;
                    MessageBox.PopupRewardDialogFromServerRewardItem(
                        result, null, null, null
                    );
                }
            }
        );
    }
}
