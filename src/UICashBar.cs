/// <summary>
/// Keeps the cash and coin labels in step with the user data: it fills them once on Awake and again
/// on each "update_user_info" event.
/// </summary>
public class UICashBar : UIBase
{
    public UILabel cashLab;

    public UILabel coinLab;

    private void Awake()
    {
        base.Init();
        this.RegistEvents();
        this._UpdateInfo(null);
    }
    private void RegistEvents()
    {
        base.AddListener("update_user_info", new UBehaviour.eventCallback(this._UpdateInfo));
    }
    private void _UpdateInfo(object obj)
    {
        this.cashLab.text = Global.UserData.cash.ToString();
        this.coinLab.text = Global.UserData.coin.ToString();
    }
}
