using UnityEngine;

/// <summary>
/// Scrollable list of every power-up with icon, name and description; the view destroys itself
/// after closing.
/// </summary>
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
        // Rows are 160 units apart from y 320 down; sprite names are the item ids.
        for (int i = 0; i < GameConfig.GetItemsByType("Powerup").Count; i++)
        {
            ItemVO data = GameConfig.GetItemsByType("Powerup")[i];
            GameObject obj = ResourceLoader.Instance.Get("UI/UIPowerupItem");
            obj.GetComponent<UIDragPanelContents>().draggablePanel = dragPanel;
            obj.transform.parent = scrollListObject.transform;
            obj.transform.localPosition = new Vector3(0, 320+i * -160, 0);
            obj.transform.localScale = Vector3.one;
            obj.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = data.ItemId.ToString();
            obj.transform.FindChild("Title").GetComponent<UILabel>().text = data.Name;
            obj.transform.FindChild("Info").GetComponent<UILabel>().text = data.Description;
        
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
        Destroy(gameObject);
    }
}
