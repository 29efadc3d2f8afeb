using UnityEngine;

/// <summary>
/// Main camera. In play mode it follows the squad leader's height and shakes while shakeDuration
/// is above zero; GameStateManager sets the zoom and puts it back for the room.
/// </summary>
public class CameraScript : MonoBehaviour
{
    public static CameraScript i;
    public float defaultCamSize = 10;
    public float shakeDuration;
    public float shakeAmount = 0.3f;
    public float heightOffset = 8; //Keeps the pet below the centre so the floors above are seen

    void Awake()
    {
        i = this;
    }

    void Update()
    {
        if (GameStateManager.i.gameState == GameStateManager.GameState.playMode && PlayAreaManager.i.curSquadLeader != null)
        {
            Vector3 camPos = new Vector3(0, PlayAreaManager.i.curSquadLeader.transform.position.y + heightOffset, -10);
            if (shakeDuration > 0)
            {
                camPos = camPos + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
                shakeDuration -= Time.deltaTime;
            }
            transform.position = camPos;
        }
    }
}
