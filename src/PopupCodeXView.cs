/*
 * Shows one monster's icon, name and description from monsterVO, which must be set before Init
 * runs. The popup slides in, and a close tap slides it out and destroys it once the out tween
 * ends.
 */
using UnityEngine;

public class PopupCodeXView : UIBase
{
    public MonsterVO monsterVO;
    public UISprite iconSprite;
    public UILabel nameLab;
    public UILabel descriptionLab;

    public override void Init()
    {
        base.Init();

        AddButtonMessage(closeObject, "OnCloseTap");
        
        iconSprite.spriteName = monsterVO.Id.ToString();
        nameLab.text = monsterVO.Name;
        descriptionLab.text = monsterVO.Description;

        iconSprite.MakePixelPerfect();
        // Shrinks the pixel-perfect size by picture quality, so at 2 a 128-pixel sprite ends at 64
        // units.
        iconSprite.transform.localScale *= 1.0f/Global.pictureQuality;
        MoveIn();
    }

    void OnCloseTap()
    {
        MoveOut();
    }

    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);

        Destroy(gameObject);
    }
}
