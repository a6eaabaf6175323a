/*
 * Clicking starts a coroutine that downloads an asset bundle, writes the request's error text and
 * the spawned object into the label, and places that object beside this one.
 */
using UnityEngine;
using System.Collections;

public class ShowNotice : MonoBehaviour {
    public UILabel TxtInfo;
	void Start () {
	
	}
	
	void Update () {
	
	}

    private void OnClick()
    {
        // Runs as a coroutine so the frame loop keeps going while the request is pending.
        this.StartCoroutine(LoadAssetBundle());
    }

    IEnumerator LoadAssetBundle()
    {
        // Version 0 keys the cache, so later calls with this URL and version reuse the stored
        // copy.
        WWW www = WWW.LoadFromCacheOrDownload("http://assets-server.example/test/NoticeTest.unity3d", 0);
        yield return www;
        Debug.Log("----www is: " + www.error);
        TxtInfo.text = "----www is: " + www.error;
        GameObject go = Instantiate(www.assetBundle.mainAsset) as GameObject;
        Debug.Log("----go is: " + go);
        TxtInfo.text += "\n----go is: " + go;
        // Parenting to this object's parent makes the spawned object a sibling; scale and position
        // are then reset under the new parent.
        go.transform.parent = this.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        // Passing false frees the bundle's data but keeps the already instantiated object alive.
        www.assetBundle.Unload(false);
    }

    IEnumerator LoadImg()
    {
        WWW www = new WWW("http://assets-server.example/test/abc.png");
        yield return www;
        Debug.Log("----www is: " + www.error);
        TxtInfo.text = "----www is: " + www.error;
        GameObject go = Instantiate(www.assetBundle.mainAsset) as GameObject;
        Debug.Log("----go is: " + go);
        TxtInfo.text += "\n----go is: " + go;
        go.transform.parent = this.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }
}
