/*
 * Checks that a game server can be reached before letting the caller continue. The check runs as a
 * coroutine on a component attached to the shared global object. GetCurrentNetworkReachability
 * pings each base server in turn and hands the outcome to ProcNetworkResult, which either invokes
 * the success callback or starts a fresh check. A failing network therefore keeps looping until it
 * recovers or the player quits. A static flag separates the first startup check, which uses
 * confirm dialogs, from later checks, which only show a message.
 */
using UnityEngine;
using System.Collections;
using Common;
using fastJSON;

public class ConnectivityHelper : MonoBehaviour
{
    /// <summary>
    /// Timeout per server in seconds, compared against the summed frame time.
    /// </summary>
    public const float Latency = 70f;

    private static bool _isGameStartChecking;
    private static ConnectivityHelper _instance;

    private static ConnectivityHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GlobalData.GlobalGameObject.GetComponent<ConnectivityHelper>();
                if (_instance == null)
                {
                    _instance = GlobalData.GlobalGameObject.AddComponent<ConnectivityHelper>();
                    // Only the first creation of the component turns on startup mode. The flag is
                    // cleared once a startup check reaches the success callback.
                    _isGameStartChecking = true;
                }
            }
            return _instance;
        }
    }

    public delegate void OnContinue();

    public static void CheckNetworkConnectivity(OnContinue succeed)
    {
        Instance.StartCoroutine(Instance.GetCurrentNetworkReachability(succeed));
    }

    void ProcNetworkResult(NetworkReachability reachability, OnContinue succeed)
    {
        GameLog.Log("NetworkReachability = " + reachability);

        // Outside startup mode, an unreachable network shows a message and retries immediately,
        // and any reachable result continues.
        if (!_isGameStartChecking)
        {
            if (reachability == NetworkReachability.NotReachable)
            {
                GLUtils.PopupMessage("与服务器通讯失败,请检查网络.");
                CheckNetworkConnectivity(succeed);
            }
            else if (succeed != null)
            {
                succeed();
            }
            return;
        }

        if (reachability == NetworkReachability.NotReachable)
        {
            GLUtils.PopupWindowSystemConfirm((button) =>
            {
                if (button == MessageBox.ButtonType.Confirm)
                {
                    PopupSystemConfirm.Dispose();
                    CheckNetworkConnectivity(succeed);
                }
                else
                {
                    Application.Quit();
                }
            }, "无法连接到服务器, 请检查网络再试.", "重试", "退出");

        }
        else if (reachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            // On mobile data the player chooses between continuing, which ends startup mode, and
            // checking again.
            GLUtils.PopupWindowSystemConfirm((button) =>
            {
                PopupSystemConfirm.Dispose();
                if (button == MessageBox.ButtonType.Confirm)
                {
                    _isGameStartChecking = false;
                    if (succeed != null)
                    {
                        succeed();
                    }
                }
                else
                {
                    CheckNetworkConnectivity(succeed);
                }
            }, "您正在非wifi环境下进行游戏, 是否继续?", "继续", "重试");
        }
        else
        {
            _isGameStartChecking = false;
            if (succeed != null)
            {
                succeed();
            }
        }
    }

    IEnumerator GetCurrentNetworkReachability(OnContinue succeed)
    {
        yield return null;
		Waiting.Display ();
        // Stays NotReachable unless some server answers without error. The first such server ends
        // the loop, and the device's own reachability then decides between carrier and local
        // network.
        var result = NetworkReachability.NotReachable;
        foreach (var baseServerUrl in GameCenter.BaseSeverUrls)
        {
            bool timedOut = false;
            float timeTaken = 0;
            var www = new WWW(baseServerUrl + "/pingtest.txt");
            while (!www.isDone)
            {
                timeTaken += Time.deltaTime;
                if (timeTaken > Latency)
                {
                    timedOut = true;
                    break;
                }
                yield return null;
            }
            // A timed-out request is abandoned without waiting for it, and the loop moves on to
            // the next server.
            if (!timedOut)
                yield return www;
            if (!timedOut && string.IsNullOrEmpty(www.error))
            {
                result = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
                    ? NetworkReachability.ReachableViaCarrierDataNetwork
                    : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            }
        }
		Waiting.RemoveAll ();
        ProcNetworkResult(result, succeed);
    }
}
