/*
 * Exposes a UILabel and UITexture to the inspector; its methods do nothing.
 */
using UnityEngine;

public class NoticeAssetTest : MonoBehaviour
{
    public UILabel Info;
    public UITexture Tex;
    void Start()
    {

    }

    void Update()
    {

    }

}
