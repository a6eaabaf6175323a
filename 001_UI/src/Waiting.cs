/*
 * A spinning wait indicator attached to a target object. A static map holds at most one spinner
 * per target. Display instantiates the prefab under the target, adds a BoxCollider of the given
 * size, tints the texture and replaces any spinner the target already had, while Remove and
 * RemoveAll destroy spinners. While enabled, a spinner sets the InWaiting status flag, and after
 * 70 seconds it removes itself and starts a connectivity check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Waiting : MonoBehaviour {

    /// <summary>
    /// Loaded once when the class is first used, then cloned for every spinner.
    /// </summary>
    static private GameObject _waitingForClone = Resources.Load("GameLoader/Waiting") as GameObject;
    /// <summary>
    /// Keyed by the target that a spinner is parented to.
    /// </summary>
    static private IDictionary<GameObject, GameObject> waitingDict = new Dictionary<GameObject, GameObject>();

    public UITexture WaitTex;
    public bool PlayOnAwake = true;
    public float PeriodSeconds = 1.0f;

    float _anglePerFrame = 0.0f;

    void Start()
    {
        // Time limit: a spinner still present 70 seconds after Start is removed.
        Invoke ("ForceRemove", 70);
    }

    void OnEnable()
    {
        Common.GlobalData.Status |= Common.GlobalData.GameStatus.InWaiting;
    }

    void OnDisable()
    {
        if(Common.GlobalData.InStatus(Common.GlobalData.GameStatus.InWaiting))
        {
            // XOR clears the bit here only because the check above found it set; on an unset flag
            // it would set the bit instead.
            Common.GlobalData.Status ^= Common.GlobalData.GameStatus.InWaiting;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (PlayOnAwake) {
            // One full turn per PeriodSeconds: with PeriodSeconds 1 and a 0.02 second frame, the
            // texture turns 7.2 degrees.
            _anglePerFrame = (360 * Time.deltaTime) / PeriodSeconds;
		    WaitTex.transform.Rotate (Vector3.forward * -_anglePerFrame);
        }
	}

    void ForceRemove()
    {
        if (gameObject != null) {
            // The parent is the target used as the map key, so this goes through Remove and also
            // clears the entry.
            Remove(gameObject.transform.parent.gameObject);
            ConnectivityHelper.CheckNetworkConnectivity(null);
        }
    }

    public void DelayRemove(float delayTime)
    {
        if (gameObject == null) {
            return;
        }
        // Cancelling first means only the most recent delay counts.
        CancelInvoke ("NormalRemove");
        Invoke ("NormalRemove", delayTime);
    }

    void NormalRemove()
    {
        if (gameObject != null) {
            Remove(gameObject.transform.parent.gameObject);
        }
    }

    static public Waiting Display(GameObject target, Vector3 area, Vector3 pos)
    {
        return Display(target, area, pos, Color.white, 1.0f);
    }

    static public Waiting Display(GameObject target, Vector3 postion, float scale)
    {
        // The area is zero, so the added collider has no size.
        return Display (target, Vector3.zero, postion, Color.white, scale);
    }

    static public Waiting Display(GameObject target, Vector3 area, Vector3 pos, Color color, float scale = 1.0f)
    {
        GameObject wainting = Instantiate(_waitingForClone) as GameObject;
        wainting.transform.parent = target.transform;
		wainting.transform.localScale = new Vector3(scale, scale, scale);
        wainting.transform.localPosition = pos;

        BoxCollider boxCollider = wainting.AddComponent<BoxCollider>();
        Waiting waiting = wainting.GetComponent<Waiting>();
        waiting.WaitTex.color = color;

        boxCollider.size = area;

        // Needed before Add, which throws on a key that is already present; any older spinner on
        // the same target is destroyed.
        Remove(target);
        waitingDict.Add(target, wainting);

        return waiting;
    }

    static public Waiting Display(GameObject target, Vector3 area)
    {
        return Display(target, area, Common.Constants.WAITING_CENTER);
    }

    /// <summary>
    /// Covers the stretch root with a 2000 by 2000 collider at the waiting centre. A positive delay
    /// schedules removal, while the default -1 leaves the spinner until Remove or the 70 second
    /// time limit.
    /// </summary>
    static public Waiting Display(float delayTime = -1f)
    {
        GameObject ugo = Common.GlobalUtils.GetStretchGameObject();
        if(ugo == null)
        {
            GameLog.LogError("No Active UICamera In Current Scene");
            return null;
        }

        Waiting waiting = Display(ugo, new Vector3(2000f, 2000f, 0f));
        if(delayTime > 0f)
        {
            waiting.DelayRemove(delayTime);
        }
        return waiting;
    }

    static public void Remove(GameObject target)
    {
        if (waitingDict.ContainsKey(target)) {
            GameObject o = waitingDict[target];
            // Objects already destroyed are skipped, but the entry is always removed
            // from the map.
            if (o != null) {
                Object.Destroy(o);
            }
            waitingDict.Remove(target);
        }
    }

    static public void RemoveAll()
    {
        // Destroys every spinner, then empties the map in one step, because the map cannot be
        // changed during the foreach.
        foreach (GameObject key in waitingDict.Keys) {
            Object.Destroy(waitingDict[key]);
        }
        waitingDict.Clear ();
    }
}
