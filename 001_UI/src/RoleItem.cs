/*
 * One card in a horizontal role carousel. Every frame the card measures its distance from the
 * center (its base x plus the parent's x, minus 370). It shrinks, dims, raises and nudges itself
 * in proportion to that distance. Past 280 units it wraps three cells to the other side and shifts
 * the parent's collider by one cell. Within half a cell of the center, and while no drag is in
 * progress, it becomes the selected item and eases the parent toward centering it.
 */
using UnityEngine;

public class RoleItem : MonoBehaviour
{
    public UISprite SpriteRole;

    private Transform parent;

    private BoxCollider parentBoxCollider;

    private RoleItemsController controller;

    private float CenterX = 370;  // 中点位置
    private float cellWidth = 180;      // 每个角色间隔
    private float maxXOffset = 280;  // 判定角色是否超出的距离

    /// <summary>
    /// Base y; the card is raised above it by up to 80 units as it grows toward the center.
    /// </summary>
    private float origentY = -210f;

    private int _heroId;
    private int _idx;
    /// <summary>
    /// Base local position, captured in Start and moved by wrap-arounds; all offsets are applied
    /// relative to it.
    /// </summary>
    private Vector3 origentPos;

    private float _oldCOffset;

    // Use this for initialization
    void Start()
    {
        parent = transform.parent;
        parentBoxCollider = parent.GetComponent<BoxCollider>();
        controller = parent.GetComponent<RoleItemsController>();
        origentPos = transform.localPosition;
    }

    public int HeroId
    {
        get
        {
            return _heroId;
        }
        set
        {
            _heroId = value;
            // The sprite name is built from the id, so setting 7 shows "hero_half_7".
            SpriteRole.spriteName = "hero_half_" + _heroId;
        }
    }

    public int Idx
    {
        get
        {
            return _idx;
        }
        set
        {
            _idx = value;
        }
    }

    /// <summary>
    /// 与中心点的偏移距离
    /// </summary>
    private float CenterOffset
    {
        get
        {
            return origentPos.x + parent.localPosition.x - CenterX;
        }
    }

    void Update()
    {
        var centerOffset = CenterOffset;
        if (System.Math.Abs(_oldCOffset - centerOffset) < 0)
        {
            return;
        }
        _oldCOffset = centerOffset;
        var newPos = origentPos;
        // For example, an offset of 140 gives lerp 0.25 and scale 0.75, dx = 30*140/(0.75*280) =
        // 20 and y = -210 + 80*0.75 = -150, and the sprite depth becomes 7.
        var lerp = 0.5f * (Mathf.Abs(centerOffset) / maxXOffset);
        var scale = 1 - lerp;

        transform.localScale = new Vector3(scale, scale, 1);
        // 调整x偏移
        var dx = 30 * centerOffset / (scale * maxXOffset);
        newPos.x -= dx;
        transform.localPosition = newPos;
        newPos.y = origentY;
        newPos.y += 80 * (1 - lerp); // 缩小情况下角色也要上浮, 不然会有重叠
        transform.localPosition = newPos;
        var cLerp = Mathf.Abs(centerOffset) / 60;
        var bgColor = new Color(0.3f, 0.3f, 0.3f, 1);
        // The tint reaches full grey at 60 units from the center, since Color.Lerp clamps t at 1.
        SpriteRole.color = Color.Lerp(Color.white, bgColor, cLerp);
        // Alpha goes above 1 near the center, so cards close to the middle stay fully opaque.
        SpriteRole.alpha = 0.4f + scale;

        var ctrPos = parentBoxCollider.center;
        if (centerOffset > maxXOffset)
        {
            // Moving three cell widths sends a card that left on the right back in on the left.
            // The collider center moves one cell so the drag area follows the strip.
            origentPos.x -= 3 * cellWidth;
            transform.localPosition = origentPos;
            ctrPos.x -= cellWidth;
            parentBoxCollider.center = ctrPos;
        }
        else if (centerOffset < -maxXOffset)
        {
            origentPos.x += 3 * cellWidth;
            transform.localPosition = origentPos;
            ctrPos.x += cellWidth;
            parentBoxCollider.center = ctrPos;
        }

        // 自动靠拢中央
        if (Mathf.Abs(CenterOffset) < cellWidth / 2 && !controller.IsOnDragging)
        {
            controller.SelectedIdx = Idx;
            var newPos1 = parent.localPosition;
            newPos1.x = CenterX - origentPos.x;
            // Lerping by deltaTime*8 each frame closes a fixed fraction of the gap, so the strip
            // slows down as it settles.
            parent.localPosition = Vector3.Lerp(parent.localPosition, newPos1, Time.deltaTime * 8);
        }
        SpriteRole.depth = (int)(scale * 10);
    }
}
