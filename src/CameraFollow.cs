using UnityEngine;

/// <summary>
/// The camera follows only while Global.typeGame is 5. In every other mode it is pinned to the
/// origin.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Vector2 maxXAndY; 
    public Vector2 minXAndY; 
    public float xMargin = 1f;      // Distance in the x axis the player can move before the camera follows.
    public float yMargin = 1f;      // Distance in the y axis the player can move before the camera follows.
    public float xSmooth = 8f;      // How smoothly the camera catches up with it's target movement in the x axis.
    public float ySmooth = 8f;      // How smoothly the camera catches up with it's target movement in the y axis.
    
    private Transform player;       // Reference to the player's transform.

    Vector3 v3Temp;
    
    private void Awake()
    {
    }

    /// <summary>
    /// Assumes player is non-null. It is reached only from TrackPlayer, after the null check.
    /// </summary>
    bool CheckXMargin()
    {
        // Returns true if the distance between the camera and the player in the x axis is greater than the x margin.
        return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
    }


    bool CheckYMargin()
    {
        // Returns true if the distance between the camera and the player in the y axis is greater than the y margin.
        return Mathf.Abs(transform.position.y - player.position.y) > yMargin;
    }

    private void FixedUpdate()
    {
        if(Global.typeGame == 5){
            // connect_camera is a one-shot flag raised by maps.OnEnable. The target is re-read and
            // the camera recentred once, then the flag is cleared.
            if (Global.connect_camera ){
                player = gameObject.GetComponent<mainscript>().gmobj[5].transform;
                transform.position = vSetGetVector3(0.0f, 0.0f, transform.position.z);
                Global.connect_camera = false;
            }
        }else{
            // Outside mode 5 the camera and gmobj[0] are reset on every fixed step, overriding any
            // other movement.
            player = null;
            transform.position = vSetGetVector3(0.0f, 0.0f, transform.position.z);
            gameObject.GetComponent<mainscript>().gmobj[0].transform.position = vSetGetVector3(transform.position.x, transform.position.y, 0.0f);
        }


        if (player) TrackPlayer();

        // Runs after tracking so gmobj[0] ends on the camera's final x and y, keeping its own z.
        if (Global.typeGame == 5)
            gameObject.GetComponent<mainscript>().gmobj[0].transform.position = vSetGetVector3(transform.position.x, transform.position.y, gameObject.GetComponent<mainscript>().gmobj[0].transform.position.z);
    }

    void TrackPlayer()
    {
        // By default the target x and y coordinates of the camera are it's current x and y coordinates.
        float targetX = transform.position.x;
        // In FixedUpdate, Time.deltaTime is the fixed step. With smooth 8 and a 0.02 step, each
        // step closes 16% of the gap.
        float targetY = transform.position.y;

        // If the player has moved beyond the x margin...
        if (CheckXMargin())
        {
            // ... the target x coordinate should be a Lerp between the camera's current x position and the player's current x position.
            targetX = Mathf.Lerp(transform.position.x, player.position.x, xSmooth * Time.deltaTime);
        }

        // If the player has moved beyond the y margin...
        if (CheckYMargin())
        {
            // ... the target y coordinate should be a Lerp between the camera's current y position and the player's current y position.
            targetY = Mathf.Lerp(transform.position.y, player.position.y, ySmooth * Time.deltaTime);
        }

        // The target x and y coordinates should not be larger than the maximum or smaller than the minimum.
        targetX = Mathf.Clamp(targetX, minXAndY.x, maxXAndY.x);
        // Clamping applies even when the player is inside the margins, so a camera outside the
        // bounds snaps back in.
        targetY = Mathf.Clamp(targetY, minXAndY.y, maxXAndY.y);

        // Set the camera's position to the target position with the same z component.
        transform.position = new Vector3(targetX, targetY, transform.position.z);
    }

    Vector3 vSetGetVector3(float x, float y, float z){
        v3Temp.x = x;
        v3Temp.y = y;
        v3Temp.z = z;
        return v3Temp;
    }
}
