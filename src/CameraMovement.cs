/*
 * Moves the camera from CnControls joystick axes, then clamps x and z to −30..30. Height is
 * clamped to 3.5..25 while playing and pinned at 17 otherwise.
 */
using CnControls;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    void Start()
    {
    }

    void LateUpdate()
    {
        float h = CnInputManager.GetAxis("Horizontal");
        float v = CnInputManager.GetAxis("Vertical");
        // Translate works in local space at 0.6 units per full axis each frame, so on a tilted
        // camera the forward axis also changes height, which the clamps below bound.
        transform.Translate(new Vector3(h * 0.6f, 0, v * 0.6f));
        if (GameManager.instance.myGameState == GameManager.GameState.Playing)
        {
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -30, 30),
            Mathf.Clamp(transform.position.y, 3.5f, 25),
            Mathf.Clamp(transform.position.z, -30, 30));
        }
        else
        {
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -30, 30),
            17,
            Mathf.Clamp(transform.position.z, -30, 30));
        }


    }
}
