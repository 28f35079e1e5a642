/*
 * One row of the monster codex. It forwards a "view" tap through viewDel with its monster. While
 * the row is locked, it can also unlock that monster for cash. A successful unlock takes the cash
 * and raises the unlock, refresh and save events. It then reports the purchase and turns the row
 * into its unlocked look in place. Finally it opens the monster's detail view.
 */
using UnityEngine;

public class UICodeXItemView : UIBase
{
    /// <summary>
    /// Callback type the parent list uses to open a detail view for a tapped monster.
    /// </summary>
    public delegate void OnViewDelegate(MonsterVO vo);

    public UICodeXItemView.OnViewDelegate viewDel;

    public MonsterVO monsterVO;

    public GameObject viewObject;

    public GameObject unlockObject;

    /// <summary>
    /// Call this only after monsterVO is set and the Unlock object's active state is chosen. The
    /// unlock button is wired, and its price shown, only if that object is active.
    /// </summary>
    public override void Init()
    {
        if (this.unlockObject.activeSelf)
        {
            base.AddButtonMessage(this.unlockObject, "Unlock");
            this.unlockObject.transform.FindChild("Label").GetComponent<UILabel>().text = this.monsterVO.UnlockCash.ToString();
        }
        base.AddButtonMessage(this.viewObject, "OnViewTap");
    }
    private void OnViewTap()
    {
        if (this.viewDel != null)
        {
            this.viewDel(this.monsterVO);
        }
    }
    private void Unlock()
    {
        // Cash is checked before anything changes, so a refused unlock leaves the user data
        // untouched.
        if (Global.UserData.cash < this.monsterVO.UnlockCash)
        {
            global::GUIController guiController = global::GUIController.Instance;
            guiController.OnAlertOpen("Not enough cash!");
            return;
        }
        global::Global.UserData.cash -= this.monsterVO.UnlockCash;
        base.SendEvent(Events.UNLOCK_MONSTER_BY_CASH, this.monsterVO);
        base.SendEvent("update_user_info");
        base.SendEvent("save_user_data");
        GameAPI.BuyItemByCash(4, 1, this.monsterVO.UnlockCash, this.monsterVO.Id);
        // The unlock button is unhooked and hidden, so a second tap cannot charge twice.
        base.RemoveButtonMessage(this.unlockObject);
        this.unlockObject.SetActive(false);
        this.viewObject.SetActive(true);
        GameObject iconObject = base.transform.FindChild("Icon").gameObject;
        // This resets the icon to white, undoing the black tint that the list gives locked
        // monsters. Setting the lock sprite's alpha to 0 hides it.
        iconObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
        GameObject nameObject = base.transform.FindChild("Name").gameObject;
        GameObject lockObject = base.transform.FindChild("Lock").gameObject;
        lockObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
        
        nameObject.GetComponent<UILabel>().text = this.monsterVO.Name;
        GameObject descriptionObject = base.transform.FindChild("Description").gameObject;
        // The text is cut to at most 30 characters, and "..." is added in every case.
        descriptionObject.GetComponent<UILabel>().text = ((this.monsterVO.Description.Length <= 30) ? this.monsterVO.Description : this.monsterVO.Description.Substring(0, 30)) + "...";
        this.OnViewTap();
    }
}
