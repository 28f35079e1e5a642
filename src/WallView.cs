/*
 * Raises and lowers a wall while wall power-ups remain. Awake places it at the idle position, Play
 * starts the Move loop and Pause stops it. Move picks the next iTween move from the configured
 * height the wall is at. It cycles between min and max while power-ups remain and drops back to
 * idle from min when none are left.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Wall view.
/// </summary>
public class WallView : UBehaviour {

    /// <summary>
    /// My transform.
    /// </summary>
    public Transform myTransform;
    /// <summary>
    /// My game object.
    /// </summary>
    public GameObject myGameObject;
    /// <summary>
    /// The move.
    /// </summary>
    private bool move = false;

    /// <summary>
    /// init this instance.
    /// </summary>
    public void Init() {

    }

    /// <summary>
    /// destroy this instance.
    /// </summary>
    public void Destroy() {
        Destroy(gameObject);
    }

    /// <summary>
    /// play this instance.
    /// </summary>
    public void Play() {
        move = true;
        StartCoroutine("Move");
    }

    /// <summary>
    /// Pause this instance.
    /// </summary>
    public void Pause(){
        move = false;
        // This stops only the loop; an iTween move already started still runs to its end.
        StopCoroutine("Move");

    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake(){
        transform.position = Config.WALL_MOVE_IDLE;

    }

    /// <summary>
    /// Move this instance.
    /// </summary>
    /// <returns>The move.</returns>
    private IEnumerator Move(){
        while(move){
            // Heights are compared exactly, so a state is picked only once an iTween has landed on
            // its end point. Mid-move, or at any other height, the last branch checks again after
            // 0.1 s.
            if(transform.position.y == Config.WALL_MOVE_MAX.y){
                iTween.MoveTo( gameObject, iTween.Hash("position", Config.WALL_MOVE_MIN, "time", Config.WALL_MOVE_TIME, "easeType", iTween.EaseType.linear));
                yield return new WaitForSeconds(Config.WALL_MOVE_TIME);
            }else if(transform.position.y == Config.WALL_MOVE_MIN.y){
                if(Global.UserData.userPowerups.wall <= 0){
                    // Out of power-ups at min, the wall returns to idle at half speed, taking
                    // twice WALL_MOVE_TIME.
                    iTween.MoveTo( gameObject, iTween.Hash("position", Config.WALL_MOVE_IDLE, "time", Config.WALL_MOVE_TIME*2, "easeType", iTween.EaseType.linear));
                    yield return new WaitForSeconds(Config.WALL_MOVE_TIME*2);
                }else{
                    iTween.MoveTo( gameObject, iTween.Hash("position", Config.WALL_MOVE_MAX, "time", Config.WALL_MOVE_TIME, "easeType", iTween.EaseType.linear));
                    yield return new WaitForSeconds(Config.WALL_MOVE_TIME);
                }
            }else if(transform.position.y == Config.WALL_MOVE_IDLE.y){
                if(Global.UserData.userPowerups.wall > 0){
                    iTween.MoveTo( gameObject, iTween.Hash("position", Config.WALL_MOVE_MIN, "time", Config.WALL_MOVE_TIME, "easeType", iTween.EaseType.linear));
                    yield return new WaitForSeconds(Config.WALL_MOVE_TIME);

                    // Sent once per trip out of idle, after the first rise completes, together
                    // with the wall-up sound.
                    SendEvent("wall_up");

                    UnityFactory.Audio("9_wallup");
                }else{
                    yield return new WaitForSeconds(0.1f);
                }
            }else{
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
