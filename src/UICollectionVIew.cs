using UnityEngine;

/// <summary>
/// Prizes screen, one row per collection, sharing a single tip panel.
/// </summary>
public class UICollectionVIew : UIBase
{
    public GameObject scrollListObject;

    public GameObject tipObject;

    private void Awake()
    {
        this.Init();
    }
    public override void Init()
    {
        base.Init();
        this.InitCashBar();
        this.titleLab.text = Lang.Get("Prizes");
        this.InitItem();
        this.tipObject.SetActive(false);
        this.MoveIn();
    }
    private void InitItem()
    {
        UIDraggablePanel component = this.scrollListObject.GetComponent<UIDraggablePanel>();
        for (int i = 0; i < GameConfig.CollectionList.Count; i++)
        {
            CollectionVO collectionVO = GameConfig.CollectionList[i];
            // Collections whose Item1 is 0 get no row, but i still advances, so their slot in the
            // list stays blank.
            if (collectionVO.Item1 == 0)
            {
                continue;
            }
            GameObject gameObject = ResourceLoader.Instance.Get("UI/UICollectionItem");
            gameObject.GetComponent<UIDragPanelContents>().draggablePanel = component;
            gameObject.transform.parent = this.scrollListObject.transform;
            gameObject.transform.localPosition = new Vector3(0f, 320f + (float)i * -160f, 0f);
            gameObject.transform.localScale = Vector3.one;
            UICollectionItemVIew component2 = gameObject.GetComponent<UICollectionItemVIew>();
            component2.vo = collectionVO;
            component2.tapItem1Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            component2.tapItem2Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            component2.tapItem3Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            component2.tapItem4Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            component2.tapTradeDel += new UICollectionItemVIew.OnTapDelegate(this.OnTradeTap);
            component2.Init();
        }
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        this.MoveOut();
    }
    /// <summary>
    /// The tip panel is hidden as soon as the screen begins to slide out.
    /// </summary>
    public override void MoveOut()
    {
        base.MoveOut();
        this.tipObject.SetActive(false);
    }
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        GUIController.Instance.OnCollectionClose();
    }
    public void OnItemTap(GameObject target, int itemId)
    {
        int count = Global.UserData.GetuserItemByItemId(itemId).count;
        UICollectionTipView component = this.tipObject.GetComponent<UICollectionTipView>();
        // Tapping an item with none held opens no tip and closes a panel that is already open.
        if (count > 0)
        {
            this.tipObject.SetActive(true);
            component.type = 1;
            component.itemId = itemId;
            component.targetObject = target;
            component.Open();
            return;
        }
        if (this.tipObject.activeSelf)
        {
            component.MoveOut();
        }
    }
    public void OnTradeTap(GameObject target, int collectionId)
    {
        this.tipObject.SetActive(true);
        UICollectionTipView component = this.tipObject.GetComponent<UICollectionTipView>();
        component.type = 2;
        component.collectionId = collectionId;
        component.targetObject = target;
        component.Open();
    }
}
