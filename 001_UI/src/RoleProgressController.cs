/*
 * Draws position dots for the role carousel. Awake clones the template dot three times, 40 units
 * apart, and hides the template. Each selection change moves the white dot onto the recorded
 * position for that index.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class RoleProgressController : MonoBehaviour
{
    public UISprite SpriteBgDot;
    public UISprite SpriteWhiteDot;

    private int _seleIdx;

    private IList<Vector3> BgDotPosList = new List<Vector3>();

    // Use this for initialization
    void Awake()
    {
        InitUi();
    }

    private void InitUi()
    {
        for (int i = 0; i < 3; i++)
        {
            var go = Instantiate(SpriteBgDot.gameObject) as GameObject;
            var pos = SpriteBgDot.transform.localPosition;
            pos.x += 40 * i;
            GlobalUtils.AddGameObjectChild(go, gameObject, pos, SpriteBgDot.transform.localScale);
            // Positions are recorded so RefreshProgress can place the white dot on top of a clone.
            BgDotPosList.Add(pos);
        }

        SpriteBgDot.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int SelectedIdx
    {
        get
        {
            return _seleIdx;
        }
        set
        {
            // There is no equality check, so every assignment repositions the dot.
            _seleIdx = value;
            RefreshProgress();
        }
    }

    private void RefreshProgress()
    {
        // The index wraps by the dot count and is stored back, so 4 becomes 1 with three dots.
        _seleIdx = _seleIdx % BgDotPosList.Count;
        var pos = BgDotPosList[_seleIdx];
        SpriteWhiteDot.transform.localPosition = pos;
    }
}
