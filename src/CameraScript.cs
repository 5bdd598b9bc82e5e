/*
 * Moves the camera screen by screen. When the player leaves the current frame's half-width or
 * half-height, the target jumps a full frame that way, and the camera eases toward it.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    [SerializeField]
    private Joueur joueur;
    private Vector3 targetPos;
    private float vitesse = 2f;
    private float largX = 8.888889f;
    private float hautY = 5f;

    void Start()
    {
        targetPos = transform.position;
    }

    void Update()
    {
        UpdateTargetPos();
        // The camera covers a fraction of the remaining gap each frame, so it slows as it nears
        // the target.
        transform.position = Vector3.Lerp(transform.position, targetPos, vitesse * Time.deltaTime);
    }
    private void UpdateTargetPos()
    {
        Vector3 diff = joueur.transform.position - targetPos;
        diff.z = 0;
        // Shifts by twice the half-width: a player at x = 9 from a target at 0 moves the target to
        // 17.78.
        if (diff.x > largX) targetPos.x += largX * 2;
        else if (diff.x < -largX) targetPos.x -= largX * 2;
        if (diff.y > hautY) targetPos.y += hautY * 2;
        else if (diff.y < -hautY) targetPos.y -= hautY * 2;
    }
}
