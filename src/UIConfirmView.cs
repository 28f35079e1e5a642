/*
 * Yes/no dialog. Open resets the choice, shows the text, wires the OK button and slides in. OK and
 * close both slide the body out, and only tapOk records which one was used. Close unhooks OK and
 * notifies GUIController. It then runs okDel or closeDel according to that choice and clears both
 * callbacks, so each fires at most once per dialog.
 */
using UnityEngine;

public class UIConfirmView : UIBase
{
    public GameObject okObject;

    public UILabel infoLab;

    public GUIController.BtnCallBack okDel;

    public GUIController.BtnCallBack closeDel;

    public string info;

    /// <summary>
    /// Set only by OnOkTap and reset on Open and on the close tap, so any other way of closing
    /// counts as "not OK".
    /// </summary>
    private bool tapOk;

    private void Awake()
    {
        this.Init();
    }
    public override void Open()
    {
        base.Open();
        this.tapOk = false;
        this.infoLab.text = this.info;
        base.AddButtonMessage(this.okObject, "OnOkTap");
        base.MoveIn(this.bodyObject);
    }
    public override void Close()
    {
        base.Close();
        base.RemoveButtonMessage(this.okObject);
        this.info = string.Empty;
        // GUIController is notified before the callback runs, so a callback can open another
        // dialog.
        GUIController.Instance.OnConfirmClose();
        if (this.tapOk)
        {
            if (this.okDel != null)
            {
                this.okDel(null);
            }
        }
        else
        {
            if (this.closeDel != null)
            {
                this.closeDel(null);
            }
        }
        // Both callbacks are cleared after use; a caller must set them again before the next Open.
        this.okDel = null;
        this.closeDel = null;
    }
    private void OnOkTap()
    {
        this.tapOk = true;
        base.MoveOut(this.bodyObject);
    }
    public override void OnCloseTap()
    {
        this.tapOk = false;
        base.OnCloseTap();
        base.MoveOut(this.bodyObject);
    }
}
