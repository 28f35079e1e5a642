/*
 * Fills the codex screen with one row per monster, in the order GameConfig returns them by level.
 * Each row is styled as unlocked or locked. A monster counts as unlocked if its id is in the
 * user's unlock list or its unlock level is at or below the user's level. Each row's view callback
 * is routed to OnView, which opens a detail popup. Closing destroys that popup, slides the view
 * out and, when the slide ends, tells GUIController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICodeXView : UIBase
{
    public GameObject scrollListObject;

    private IList<MonsterVO> monsters;

    private IList<GameObject> monstersGo;

    private Transform content;

    private int currentItemIndex;

    private IList<UICodeXItemView> codexList;

    /// <summary>
    /// Holds the most recently opened detail popup, so OnCloseTap can destroy it together with the
    /// list.
    /// </summary>
    public GameObject popupViewObject;

    private void Awake()
    {
        this.Init();
    }
    public override void Init()
    {
        base.Init();
        this.InitCashBar();
        this.titleLab.text = Lang.Get("Codex");
        this.InitItem();
        this.MoveIn();
    }
    private void InitItem()
    {
        UIDraggablePanel draggablePanel = this.scrollListObject.GetComponent<UIDraggablePanel>();
        List<MonsterVO> monstersOrderbyLevel = GameConfig.GetMonstersOrderbyLevel();
        for (int i = 0; i < monstersOrderbyLevel.Count; i++)
        {
            MonsterVO monsterVO = monstersOrderbyLevel[i];
            GameObject itemObject = ResourceLoader.Instance.Get("UI/UICodeXItem");
            itemObject.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
            itemObject.transform.parent = this.scrollListObject.transform;
            // Rows are spaced 160 units apart downward from y=320; for example, the third monster
            // (i=2) sits at y=0.
            itemObject.transform.localPosition = new Vector3(0f, 320f + (float)i * -160f, 0f);
            itemObject.transform.localScale = Vector3.one;
            GameObject iconObject = itemObject.transform.FindChild("Icon").gameObject;
            // The icon sprite name is "S" followed by the monster id; for example, id 12 gives
            // "S12".
            iconObject.GetComponent<UISprite>().spriteName = "S" + monsterVO.Id;          
            GameObject nameObject = itemObject.transform.FindChild("Name").gameObject;
            // The explicit unlock list and the level rule are alternatives, so a monster bought
            // early shows as unlocked below its level.
            if (UTools.InArray(monsterVO.Id.ToString(), Global.UserData.unlockMonsters.Split(new char[]
			{
				','
			})) || monsterVO.UnlockLevel <= Global.UserData.level)
            {
                GameObject lockObject = itemObject.transform.FindChild("Lock").gameObject;
                lockObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
                nameObject.GetComponent<UILabel>().text = monsterVO.Name;
                GameObject descriptionObject = itemObject.transform.FindChild("Description").gameObject;
                descriptionObject.GetComponent<UILabel>().text = ((monsterVO.Description.Length <= 30) ? monsterVO.Description : monsterVO.Description.Substring(0, 30)) + "...";
                itemObject.transform.FindChild("View").gameObject.SetActive(true);
                itemObject.transform.FindChild("Unlock").gameObject.SetActive(false);
            }
            else
            {
                nameObject.GetComponent<UILabel>().text = "Level " + monsterVO.UnlockLevel + " to unlock!";
                // Locked monsters get a black icon and the Unlock button instead of View;
                // UICodeXItemView.Init then wires that button because it is active.
                iconObject.GetComponent<UISprite>().color = new Color(0f, 0f, 0f, 1f);
                itemObject.transform.FindChild("View").gameObject.SetActive(false);
                itemObject.transform.FindChild("Unlock").gameObject.SetActive(true);
            }
            UICodeXItemView itemView = itemObject.GetComponent<UICodeXItemView>();
            // viewDel must be set before Init, because an unlock inside the row calls viewDel to
            // open the popup.
            itemView.viewDel += new UICodeXItemView.OnViewDelegate(this.OnView);
            itemView.monsterVO = monsterVO;
            // Init runs last because it reads monsterVO and the active state of the Unlock object,
            // and both are set above.
            itemView.Init();
        }
    }
    public override void OnCloseTap()
    {
        // The popup is destroyed at once; the list itself only goes away after the slide-out.
        UnityEngine.Object.Destroy(this.popupViewObject);
        base.OnCloseTap();
        base.MoveOut();
    }
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        GUIController.Instance.OnCodeXClose();
    }
    private void OnView(MonsterVO vo)
    {
        // Each call creates a new popup and overwrites the stored reference.
        this.popupViewObject = UIGameRoot.Add("UI/PopupCodeX");
        PopupCodeXView popupView = this.popupViewObject.GetComponent<PopupCodeXView>();
        popupView.monsterVO = vo;
        popupView.Init();
    }
}
