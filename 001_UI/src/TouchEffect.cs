/*
 * Persistent object, kept across scene loads, that handles the Escape key and plays a particle
 * effect at each new touch. Escape first closes an open system confirm popup. Otherwise, when
 * interaction is allowed, it returns to the main page from any other page, and in every remaining
 * case it asks whether to quit. Touch effects are stopped and suppressed while interaction is
 * disallowed or time is paused.
 */
using UnityEngine;
using Common;

public class TouchEffect : MonoBehaviour
{
    private Vector3 _touchPosition;
    public ParticleSystem Effect;

	private void Awake()
    {
		DontDestroyOnLoad (gameObject);
        Effect.Stop();
        _touchPosition = new Vector2(0.0f, 0.0f);
    }

	private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(PopupSystemConfirm.Instance != null)
            {
                PopupSystemConfirm.Dispose();
                return;
            }

            GameLog.Log("Current Game Status = " + GlobalData.Status);
            if(GlobalData.AllowInteractive && Navigation.Instance != null && Navigation.currentPageName != "Prefab/MainPage/MainPage")
            {
                MessageBox.RemoveAutoClosable();
                Navigation.Instance.DisplayMainPage();
                return;
            }
            else
            {
                // Cancel only dismisses the popup; any other button exits the SDK and quits the
                // application.
                GLUtils.PopupQuit((button) =>
                {
                    if (button == MessageBox.ButtonType.Cancel)
                    {
                        PopupSystemConfirm.Dispose();
                    }
                    else
                    {
                        OnQuitClicked();
                    }
                });
            }
        }

	    if (!GlobalData.AllowInteractive || Time.timeScale <= float.Epsilon)
	    {
	        if (Effect.isPlaying)
	        {
	            Effect.Stop();
	        }

	        return;
	    }

        if(Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector3 lastPos = Effect.gameObject.transform.position;
                _touchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                if (lastPos == _touchPosition && Effect.isPlaying)
                {
                    return;
                }

                // The touch position has zero depth, so the depth is supplied here as an offset of
                // 95% of the camera's far clip distance.
                Effect.gameObject.transform.position = _touchPosition + new Vector3(0.0f, 0.0f, -Camera.main.farClipPlane * 0.95f);
                Effect.Play();
            }
        }
    }

    private void OnQuitClicked()
    {
        //退出游戏
        UCGameSdk.Instance.ExitSDK();
        Application.Quit();
    }
}
