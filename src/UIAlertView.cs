/*
 * Shows a one-button alert whose text comes from info and slides bodyObject in on Open. After a
 * close tap slides it out, Close clears the text, tells GUIController and invokes okDel once
 * before clearing it.
 */
using UnityEngine;

public class UIAlertView : UIBase
{
    #region param

    public GUIController.BtnCallBack okDel;
    public UILabel infoLab;
    [System.NonSerialized]
    public string info;

    #endregion

    #region UBehaviour

    void Awake()
    {
        Init();
    }



    #endregion

    #region UIBase

    public override void Open()
    {
        base.Open();

        infoLab.text = info;
        MoveIn(bodyObject);
    }

    public override void Close()
    {
        base.Close();

        info = string.Empty;
        GUIController.Instance.OnAlertClose();



        if (okDel != null)
        {
            okDel(null);
        }

        okDel = null;
    }

    public override void OnCloseTap()
    {
        base.OnCloseTap();

        MoveOut(bodyObject);
    }
    


    #endregion
}
