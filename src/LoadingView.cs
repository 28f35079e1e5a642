using UnityEngine;
using System.Collections;

/// <summary>
/// Loading view.
/// </summary>
public class LoadingView : UIBase
{
    #region param

    /// <summary>
    /// The max show time.
    /// </summary>
    public float maxShowTime = 10;

    /// <summary>
    /// The auto hide.
    /// </summary>
    private bool autoHide = false;

    #endregion

    #region public

    /************************
     * Method
     ************************/

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        Init();
        // Starts hidden; Show makes it visible.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Show this instance.
    /// </summary>
    public void Show()
    {
        // The default auto-hide delay is maxShowTime, 10 s unless changed in the inspector.
        Show(maxShowTime);
    }

    /// <summary>
    /// Show the specified autoHideTime.
    /// </summary>
    /// <param name="autoHideTime">Auto hide time.</param>
    public void Show(float autoHideTime)
    {
        // autoHide is always true here, so every Show starts an auto-hide timer.
        autoHide = true;
        gameObject.SetActive(true);

        if (autoHide)
        {
            // Coroutines started by name can be stopped by name, so showing again restarts the
            // timer, as Hide stops it.
            StopCoroutine("AutoHide");
            StartCoroutine("AutoHide", autoHideTime);
        }
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public void Hide()
    {
        autoHide = false;
        gameObject.SetActive(false);
        StopCoroutine("AutoHide");
    }

    /// <summary>
    /// Determines whether this instance is show.
    /// </summary>
    /// <returns><c>true</c> if this instance is show; otherwise, <c>false</c>.</returns>
    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    #endregion

    #region private

    /// <summary>
    /// Autos the hide.
    /// </summary>
    /// <returns>The hide.</returns>
    /// <param name="time">Time.</param>
    private IEnumerator AutoHide(float time)
    {
        yield return new WaitForSeconds(time);

        // Hide clears autoHide, so a timer that survives a re-show cannot hide an already hidden
        // view.
        if (gameObject.activeSelf && autoHide)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}
