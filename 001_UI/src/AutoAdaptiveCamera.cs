/*
 * Scales its GameObject once in Awake by DeltaRatio and publishes itself as Instance for other
 * code to read the ratio.
 */
using UnityEngine;

/// <summary>
/// 按屏幕高宽比缩放所在物体, 使按 4:3 设计的画面在更窄(更高)的屏幕上宽度不被裁掉.
/// DeltaRatio 为缩放比例: 4:3 及更宽为 1, 16:9 为 0.75; 需保持屏幕大小不变的物体除以它.
/// </summary>
public class AutoAdaptiveCamera : MonoBehaviour
{
    private const float DesignRate = 4f / 3f;

    public static AutoAdaptiveCamera Instance { get; private set; }

    public float DeltaRatio { get; private set; }

    void Awake()
    {
        Instance = this;
        float rate = (float)Screen.height / Screen.width;
        // Example: height 1920 and width 1080 give rate 1.778 and a ratio of 1.333 / 1.778 = 0.75;
        // height 960 and width 1280 give 1.78, which is clamped to 1.
        DeltaRatio = Mathf.Min(1f, DesignRate / rate);
        transform.localScale = transform.localScale * DeltaRatio;
    }
}
