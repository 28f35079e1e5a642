/*
 * Shows a side panel of skill buttons whose children under skillObject are named by item ids 8000
 * to 8009. Each tap routes to OnSkillTap with its id. The panel slides from x 0 to -480 in 0.4 s
 * and hides the HUD's powerup button. Open fills in icons and counts; the control button's handler
 * is added on Open and removed on Close. A skill with a count above zero sends "use_skill" and
 * closes the panel; otherwise the panel slides out and the shop opens with argument 3.
 */
using UnityEngine;

public class UIPowerupView : UIBase {
    public GameObject skillObject;
    public GameObject helpObject;
    public GameObject controlObject;
    private GameObject popupObject;
    public UIPowerupView()
    {

    }
    public bool IsMoving
    {
        // Reports true whenever bodyObject has a TweenPosition component attached.
        get 
        {
            TweenPosition posTween = bodyObject.GetComponent<TweenPosition>() as TweenPosition;
            if(posTween != null)
            {
                return true;
            }
            return false;
        }
    }
    void Awake()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();
        AddButtonMessage(helpObject, "OnHelpTap");
        // Each id maps to a handler name such as "OnSkill8003Tap". Missing children are skipped,
        // so a new skill needs both a child named by its id and a matching method.
        for (int itemId = 8000; itemId <= 8009; itemId++)
        {
            Transform targetObject = skillObject.transform.FindChild(itemId.ToString());
            if (targetObject != null)
            {
                AddButtonMessage(targetObject.gameObject, "OnSkill" + itemId.ToString()+"Tap");
            }
        }
    
    }
    public override void Open()
    {
        base.Open();
        AddButtonMessage(controlObject, "OnControlTap");
        InitData();
        MoveIn(bodyObject);
    }

    public override void Close()
    {
        base.Close();
        RemoveButtonMessage(controlObject);
        GUIController.Instance.OnPowerupClose();
    }
    public override void MoveIn(GameObject target)
    {
        TweenPosition posTween = target.AddComponent<TweenPosition>() as TweenPosition;
        posTween.from = Vector3.zero;
        posTween.to = new Vector3(-480, 0, 0);
        posTween.duration = 0.4f;
        posTween.onFinished += OnMoveInFinish;
        GUIController.Instance.mainObject.GetComponent<UIMainView>().powerupObject.SetActive(false);
    }

    public override void MoveOut(GameObject target)
    {
        TweenPosition posTween = target.AddComponent<TweenPosition>() as TweenPosition;
        posTween.from = new Vector3(-480, 0, 0);
        posTween.to = Vector3.zero;
        posTween.duration = 0.4f;
        posTween.onFinished += OnMoveOutFinish;
    }
    private void InitData()
    {
        for (int i = 0; i < skillObject.transform.childCount; i++)
        {
            Transform target = skillObject.transform.GetChild(i);
            // Each child's name is parsed as an item id, and int.Parse throws on a non-numeric
            // name.
            UserItemVO userItem = Global.UserData.GetuserItemByItemId(int.Parse(target.name));
            // Zero counts are still displayed; only negative counts leave the child untouched.
            if (userItem.count >= 0)
            {
                target.GetComponentInChildren<UISprite>().spriteName = userItem.itemId.ToString();
                target.GetComponentInChildren<UILabel>().text = userItem.count.ToString();
            }
        }
    }

    private void OnHelpTap()
    {
        popupObject = UIGameRoot.Add("UI/UIPowerupInfo");
    }
    private void OnControlTap()
    {
        OnCloseTap();
    }

    public override void OnCloseTap()
    {
        base.OnCloseTap();
        MoveOut(bodyObject);
    }

    /// <summary>
    /// Returns true only when the skill was used.
    /// </summary>
    private bool OnSkillTap(int itemId)
    {
        bool res = false;
        if (Global.UserData.GetuserItemByItemId(itemId).count > 0)
        {
            SendEvent("use_skill", itemId);
            // Closes through GUIController directly instead of running the slide-out.
            GUIController.Instance.OnPowerupClose();
            res = true;
        }
        else
        {
            OnCloseTap();
            GUIController.Instance.OnShopOpen(3);
        }
        return res;
    }

    private void OnSkill8000Tap()
    {
        OnSkillTap(8000);
    }
    private void OnSkill8001Tap()
    {
        OnSkillTap(8001);
    }
    private void OnSkill8002Tap()
    {
        OnSkillTap(8002);
    }
    private void OnSkill8003Tap()
    {
        OnSkillTap(8003);
    }
    private void OnSkill8004Tap()
    {
        OnSkillTap(8004);
    }
    private void OnSkill8005Tap()
    {
        OnSkillTap(8005);
    }
    private void OnSkill8006Tap()
    {
        OnSkillTap(8006);
    }
    private void OnSkill8007Tap()
    {
        OnSkillTap(8007);
    }
    private void OnSkill8008Tap()
    {
        OnSkillTap(8008);
    }
    private void OnSkill8009Tap()
    {
        OnSkillTap(8009);
    }
}
