/*
 * Prize screen that lists collections in a draggable panel and opens the shared tip panel. An item
 * tap opens it in sell mode, and a trade tap opens it in upgrade mode. The tip panel is hidden at
 * start and whenever the screen slides out. When the slide ends, GUIController is told.
 */
using UnityEngine;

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
        UIDraggablePanel draggablePanel = this.scrollListObject.GetComponent<UIDraggablePanel>();
        // Entries whose Item1 is 0 are skipped.
        for (int i = 0; i < GameConfig.CollectionList.Count; i++)
        {
            CollectionVO collectionVO = GameConfig.CollectionList[i];
            if (collectionVO.Item1 == 0)
            {
                continue;
            }
            GameObject itemObject = ResourceLoader.Instance.Get("UI/UICollectionItem");
            itemObject.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
            itemObject.transform.parent = this.scrollListObject.transform;
            // Position uses the list index, skipped entries included. If entry 1 is skipped, entry
            // 2 still sits at y=0 and a gap is left.
            itemObject.transform.localPosition = new Vector3(0f, 320f + (float)i * -160f, 0f);
            itemObject.transform.localScale = Vector3.one;
            UICollectionItemVIew itemView = itemObject.GetComponent<UICollectionItemVIew>();
            itemView.vo = collectionVO;
            // All four item taps go to one handler, because the delegate already passes the item
            // id and the tapped object.
            itemView.tapItem1Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            itemView.tapItem2Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            itemView.tapItem3Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            itemView.tapItem4Del += new UICollectionItemVIew.OnTapDelegate(this.OnItemTap);
            itemView.tapTradeDel += new UICollectionItemVIew.OnTapDelegate(this.OnTradeTap);
            itemView.Init();
        }
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        this.MoveOut();
    }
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
        // Sell mode opens only for items the user holds. Tapping an item with none closes a
        // visible tip panel instead.
        int count = Global.UserData.GetuserItemByItemId(itemId).count;
        UICollectionTipView tipView = this.tipObject.GetComponent<UICollectionTipView>();
        if (count > 0)
        {
            this.tipObject.SetActive(true);
            tipView.type = 1;
            tipView.itemId = itemId;
            tipView.targetObject = target;
            tipView.Open();
            return;
        }
        if (this.tipObject.activeSelf)
        {
            tipView.MoveOut();
        }
    }
    public void OnTradeTap(GameObject target, int collectionId)
    {
        // The panel must be active before Open, because its own slide-out leaves it inactive.
        this.tipObject.SetActive(true);
        UICollectionTipView tipView = this.tipObject.GetComponent<UICollectionTipView>();
        tipView.type = 2;
        tipView.collectionId = collectionId;
        tipView.targetObject = target;
        tipView.Open();
    }
}
