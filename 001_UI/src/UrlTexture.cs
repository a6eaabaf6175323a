/*
 * Downloads an asset bundle from a URL through ImgWWWManager and shows one of its textures on this
 * UITexture. Loading starts in Start when AutoShow is set, or through ShowImg. The callback clears
 * the Waiting indicator on the parent object, keeps the bundle, and applies a texture from it. The
 * bundle is unloaded when this object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 从网络得来的图片
/// </summary>
public class UrlTexture  : UITexture
{ 
 

    public const string HeroImg = "dark2/asset/HeroImg.unity3d";
    public const string SkillImg = "dark2/asset/SkillsImg.unity3d";
    public const string ItemImg = "http://localhost/test/ItemsImg.unity3d";
    public bool AutoShow;
    public string imgUrl = "http://localhost/test/ItemsImg.unity3d";

    public string imgName;

    private AssetBundle assetBundle;

    float _waitingScale = 1;


    void Start()
    {
        if (AutoShow)
        {
            ShowImg();
        }      
    }

    void Awake()
    {
       
    }

    void Update()
    {

    }

    public GameObject ParentGo
    {
        get
        {
            return transform.parent.gameObject;
        }
    }


    public string ImgUrl
    {
        get { return imgUrl; }
        set
        {
            imgUrl = value;
        }
    }

    public string ImgName
    {
        get { return imgName; }
        set { imgName = value; }
    }


    public float WaitingScale
    {
        get { return _waitingScale; }
        set { _waitingScale = value; }
    }

    public void ShowImg()
    {
        FillImg();
    }

    private void FillImg()
    {
        ImgWWWManager.Instance.LoadAsset(ImgUrl, delegate(AssetBundle bundle)
        {
            // Unity's overloaded == treats a destroyed component as null. OnDestroy has already
            // run by then, so the late bundle is unloaded here.
            if (this == null)
            {
                if (bundle != null)
                    bundle.Unload(true);
                return;
            }
            assetBundle = bundle;
            // The indicator is cleared even when the load failed and bundle is null.
            Waiting.Remove(ParentGo);
            if (bundle == null)
                return;
            Texture2D basicImage;
            // An empty ImgName uses the bundle's main asset. An asset that is not a Texture2D
            // gives a null texture.
            if (string.IsNullOrEmpty (ImgName)) {
                basicImage = bundle.mainAsset as Texture2D;
            } else {
                basicImage = bundle.Load(ImgName) as Texture2D;
            }
            this.mainTexture = basicImage;
        });
    }



    public bool Visiable
    {
        set { gameObject.SetActive(value); }
    }

    public void OnDestroy()
    {  
        if (assetBundle != null)
            assetBundle.Unload(true);
    }


    /// <summary>
    /// Returns null until the load callback has run.
    /// </summary>
    public AssetBundle getAB()
    {
        return assetBundle;
    }


}
