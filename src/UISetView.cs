/*
 * Shows the settings panel with on/off buttons for music and sound effects. Each button has "On"
 * and "Off" children, and exactly one of them is active to match Global.UserData. A tap flips the
 * flag, swaps the children and sends "set_music" or "set_sound" with the new value. Closing slides
 * the panel out and notifies GUIController when the slide ends.
 */
using UnityEngine;

public class UISetView : UIBase {
    public GameObject musicSetObject;
    public GameObject soundSetObject;

    public UISetView()
    {

    }

    void Awake()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();
        titleLab.text = Lang.Get("Settings");
        AddButtonMessage(musicSetObject, "SetMusic");
        AddButtonMessage(soundSetObject, "SetSound");
        // The initial On/Off state comes from the stored flags, and the opposite child is
        // deactivated.
        if (Global.UserData.openMainMusic)
        {
            musicSetObject.transform.FindChild("On").gameObject.SetActive(true);
            musicSetObject.transform.FindChild("Off").gameObject.SetActive(false);
        }
        else
        {
            musicSetObject.transform.FindChild("Off").gameObject.SetActive(true);
            musicSetObject.transform.FindChild("On").gameObject.SetActive(false);
        }

        if (Global.UserData.openSoundEffect)
        {
            soundSetObject.transform.FindChild("On").gameObject.SetActive(true);
            soundSetObject.transform.FindChild("Off").gameObject.SetActive(false);
        }
        else
        {
            soundSetObject.transform.FindChild("Off").gameObject.SetActive(true);
            soundSetObject.transform.FindChild("On").gameObject.SetActive(false);
        }
        MoveIn();
    }
    public override void OnCloseTap()
    {
        base.OnCloseTap();
        MoveOut();
    }

    /// <summary>
    /// OnSetClose is called only after the slide-out finishes.
    /// </summary>
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        GUIController.Instance.OnSetClose();
    }
    private void SetMusic()
    {
        // With music on, a tap shows "Off", stores false and sends "set_music" with false. The
        // else branch does the reverse.
        if (Global.UserData.openMainMusic)
        {
            musicSetObject.transform.FindChild("Off").gameObject.SetActive(true);
            musicSetObject.transform.FindChild("On").gameObject.SetActive(false);
            Global.UserData.openMainMusic = false;
            SendEvent("set_music", false);
        }
        else
        {
            musicSetObject.transform.FindChild("On").gameObject.SetActive(true);
            musicSetObject.transform.FindChild("Off").gameObject.SetActive(false);
            Global.UserData.openMainMusic = true;
            SendEvent("set_music", true); 
        }
    }
    private void SetSound()
    {
        // Works the same way as SetMusic, using openSoundEffect and "set_sound".
        if (Global.UserData.openSoundEffect)
        {
            soundSetObject.transform.FindChild("Off").gameObject.SetActive(true);
            soundSetObject.transform.FindChild("On").gameObject.SetActive(false);
            Global.UserData.openSoundEffect = false;
            SendEvent("set_sound", false);
        }
        else
        {
            soundSetObject.transform.FindChild("On").gameObject.SetActive(true);
            soundSetObject.transform.FindChild("Off").gameObject.SetActive(false);
            Global.UserData.openSoundEffect = true;
            SendEvent("set_sound", true); 
        }
    }

}
