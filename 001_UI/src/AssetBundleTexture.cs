/*
 * Texture widget that fills itself from an asset bundle. While Show is true, LateUpdate calls
 * ShowImg, which clears Show, puts a waiting indicator on the parent and requests the bundle
 * asynchronously. The callback removes the indicator and fires onLoadComplete. It then sets
 * mainTexture from the named asset, or from the bundle's main asset when AssetName is empty, and
 * clears the texture on error. If the object is inactive when ShowImg runs or when the callback
 * arrives, Show goes back to true, so the load is retried on a later LateUpdate.
 */
using UnityEngine;
using Common;

public class AssetBundleTexture : UITexture
{
    public string AssetBundleName;
    public string AssetName;
    public delegate void OnLoadComplete();

    public OnLoadComplete onLoadComplete;

    public bool autoResize = false;
    private IAssetBundle _assetBundle;

    public bool Show {private get;set;}

    void Start()
    {
        Show = true;
        shader = Shader.Find("Unlit/Transparent Colored");
    }
    
    void LateUpdate()
    {
        if(Show)
        {
            ShowImg();
        }
    }

    public void Clear()
    {
        mainTexture = Common.GlobalUtils.ClearImage;
    }

    public void ShowImg(Vector3? waitingPos)
    {
        if(!gameObject.activeInHierarchy)
        {
            Show = true;
            return;
        }        
            
        Show = false;

        if (string.IsNullOrEmpty(AssetBundleName))
        {
            return;
        }
        GameObject parent = gameObject.transform.parent.gameObject;
        if (!waitingPos.HasValue)
        {
            waitingPos = gameObject.transform.localPosition;
        }
        Waiting.Display(parent, waitingPos.Value);

        var request = BundleOperation.OneRequest(AssetBundleName);
        BundleManager.GetAssetbundleAsync(request, result =>
        {
            Waiting.Remove(parent);

            if (onLoadComplete != null)
            {
                onLoadComplete();
            }

            // The callback can arrive after the component is destroyed, and Unity's overloaded ==
            // makes a destroyed component compare equal to null; onLoadComplete has already fired
            // by this point.
            if (this == null) return;
            if (this.gameObject == null) return;
            if (!this.gameObject.activeInHierarchy) { Show = true; return; }

            if (!result.CompleteWithoutError)
            {
                this.Clear();
                return;
            }
            _assetBundle = result.Main;
            mainTexture = (string.IsNullOrEmpty(AssetName) ? _assetBundle.mainAsset : _assetBundle.Load(AssetName)) as Texture2D;
            if(autoResize) MakePixelPerfect();
        });
    }

    public void ShowImg()
    {
        ShowImg(null);
    }
}
