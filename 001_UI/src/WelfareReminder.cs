/*
 * Four seconds after Awake, shows a hidden reminder sprite unless the configured welfare date
 * matches the server date.
 */
using Common;
using UnityEngine;

public class WelfareReminder : MonoBehaviour
{
    public UISprite SpriteReminder;
    // Use this for initialization
    void Awake()
    {
        SpriteReminder.gameObject.SetActive(false);
        Invoke("RefreshUi", 4f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void RefreshUi()
    {
        string date = ConfigUtil.GetConfig<string>("localConfig/reminder/welfare/date");
        string curDate = GlobalUtils.GetServerTrimDate().ToString("yyyyMMdd");
        // Any mismatch between the two yyyyMMdd strings shows the sprite; nothing here hides it
        // again.
        if (date != curDate)
        {
            SpriteReminder.gameObject.SetActive(true);
        }
    }
}
