/*
 * Builds the checklist screen with at most one row per check type, for types 1 to 8. Each row
 * shows the first check of that type whose id is not in the user's comma-separated completed list.
 * Rows sit in a draggable scroll panel. Closing slides the view out, and when the slide ends
 * GUIController is told.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICheckView : UIBase
{
    public GameObject scrollListObject;

    private void Awake()
    {
        this.Init();
    }
    public override void Init()
    {
        base.Init();
        this.titleLab.text = Lang.Get("Checklist");
        this.InitItem();
        this.MoveIn();
    }
    private void InitItem()
    {
        UIDraggablePanel dragPanel = this.scrollListObject.GetComponent<UIDraggablePanel>();
        // Row position comes from the type number, not from a running count. Type 1 sits at y=320
        // and type 3 at y=0. A type whose checks are all completed leaves an empty slot.
        for (int i = 1; i <= 8; i++)
        {
            IEnumerator enumerator = GameConfig.GetCheckByType(i).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    CheckVO checkVO = (CheckVO)enumerator.Current;
                    // Ids are compared as strings against the split list, so the completed list
                    // must hold plain ids separated by commas.
                    if (!UTools.InArray(checkVO.Id.ToString(), Global.UserData.completeCheckList.Split(new char[]
					{
						','
					})))
                    {
                        GameObject itemObject = ResourceLoader.Instance.Get("UI/UICheckItem");
                        itemObject.GetComponent<UIDragPanelContents>().draggablePanel = dragPanel;
                        itemObject.transform.parent = this.scrollListObject.transform;
                        itemObject.transform.localPosition = new Vector3(0f, 320f + (float)(i - 1) * -160f, 0f);
                        itemObject.transform.localScale = Vector3.one;
                        itemObject.GetComponentInChildren<UILabel>().text = checkVO.Description;
                        if (UTools.InArray(checkVO.Id.ToString(), Global.UserData.completeCheckList.Split(new char[]
						{
							','
						})))
                        {
                            itemObject.GetComponentInChildren<UICheckbox>().isChecked = true;
                        }
                        // After the first incomplete check of a type, the loop stops; later checks
                        // of that type wait until this one is completed.
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        base.MoveOut();
    }
    /// <summary>
    /// GUIController is notified only after the slide-out tween ends, not when the close button is
    /// tapped.
    /// </summary>
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        GUIController.Instance.OnCheckClose();
    }
}
