/*
 * Builds a scrollable help list of every "Powerup" item from GameConfig. Awake runs Init, which
 * creates the rows and slides the panel in. After sliding out, the view destroys its own
 * GameObject.
 */
using UnityEngine;

public class UIPowerupInfoView : UIBase {
    public GameObject scrollListObject;
    public UIPowerupInfoView()
    {

    }

    void Awake()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();
        InitPowerup();
        MoveIn();
    }

    private void InitPowerup()
    {
        UIDraggablePanel dragPanel = scrollListObject.GetComponent<UIDraggablePanel>();
        for (int i = 0; i < GameConfig.GetItemsByType("Powerup").Count; i++)
        {
            ItemVO data = GameConfig.GetItemsByType("Powerup")[i];
            GameObject itemObject = ResourceLoader.Instance.Get("UI/UIPowerupItem");
            // Linking each row to the panel lets a drag that starts on a row scroll the list.
            itemObject.GetComponent<UIDragPanelContents>().draggablePanel = dragPanel;
            itemObject.transform.parent = scrollListObject.transform;
            // Rows are 160 units apart starting at y 320, so they land at 320, 160, 0, -160 and so
            // on.
            itemObject.transform.localPosition = new Vector3(0, 320+i * -160, 0);
            itemObject.transform.localScale = Vector3.one;
            itemObject.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = data.ItemId.ToString();
            itemObject.transform.FindChild("Title").GetComponent<UILabel>().text = data.Name;
            itemObject.transform.FindChild("Info").GetComponent<UILabel>().text = data.Description;
        
        }
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        MoveOut();
    }
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        // The view is destroyed once its slide-out ends; UIPowerupView's help button adds a new
        // one.
        Destroy(gameObject);
    }
}
