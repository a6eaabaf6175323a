/*
 * Holds the carousel cards and the current selection. Start gives each card its index and a hero
 * id from config. Changing SelectedIdx passes the hero id to the description panel and the index
 * to the progress dots. Drag and press events set IsOnDragging, which cards check before pulling
 * themselves to the center.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class RoleItemsController : MonoBehaviour
{
    public RoleItem[] Items;

    public RoleDescController RoleDesc;
    public RoleProgressController RoleProgress;

    private int _seleIdx;

    public bool IsOnDragging;

    // Use this for initialization
    void Start()
    {
        var ids = ConfigUtil.GetConfig<IList>("main/roleHeroIds");
        // The loop follows the config's count, so Items needs at least that many cards.
        for (int i = 0; i < ids.Count; i++)
        {
            Items[i].Idx = i;
            Items[i].HeroId = System.Convert.ToInt32(ids[i]);
        }

        // _seleIdx starts at 0, so setting it to 1 passes the equality check and fills the
        // description straight away.
        SelectedIdx = 1;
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
            if (_seleIdx == value)
            {
                return;
            }
            _seleIdx = value;
            RoleDesc.HeroId = Items[_seleIdx].HeroId;
            RoleProgress.SelectedIdx = _seleIdx;
            GameLog.Log("selecte idx is: " + _seleIdx);
        }
    }

    public int SelectedRoleId
    {
        get
        {
            return Items[SelectedIdx].HeroId;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        // Only horizontal movement of more than 1 unit counts as a drag; the flag clears when the
        // press is released.
        if (delta.x > 1 || delta.x < -1)
        {
            IsOnDragging = true;
        }
    }

    private void OnPress(bool isDown)
    {
        if (!isDown)
        {
            IsOnDragging = false;
        }
    }
}
