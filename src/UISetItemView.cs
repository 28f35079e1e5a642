using UnityEngine;

/// <summary>
/// Binds one checkbox to a setting chosen by type, either "music" or "sound". Awake sets the box
/// from Global.UserData, and OnActivate writes changes back; any other type is ignored.
/// </summary>
public class UISetItemView : UBehaviour {

    public string type;
    private void Awake()
    {
        switch (type)
        {
            case "music":
                GetComponent<UICheckbox>().isChecked = Global.UserData.openMainMusic;
                break;
            case "sound":
                GetComponent<UICheckbox>().isChecked = Global.UserData.openSoundEffect;
                break;
        }
    }
    private void OnActivate(bool isActive)
    {
        switch (type)
        {
            case "music":
                // The comparison means only a real change sends "set_music" or "set_sound". A
                // report that matches the stored flag, such as the state set in Awake, sends
                // nothing.
                if (Global.UserData.openMainMusic != isActive)
                {
                    SendEvent("set_music", isActive);
                    Global.UserData.openMainMusic = isActive;
                }
                break;
            case "sound":
                if (Global.UserData.openSoundEffect != isActive)
                {
                    SendEvent("set_sound", isActive);
                    Global.UserData.openSoundEffect = isActive;
                }
                break;
        }
    }
}
