/*
 * Bobs a ship model around its local origin and rolls it about its forward axis each frame. Update
 * moves it on a sine wave, then either spins it steadily while jumping is set, or eases its roll
 * toward the value set through Tilt.
 */
using UnityEngine;

/// <summary>
/// Script which provides ship models with floating animation
/// </summary>
public class ModelFloatingAnimation : MonoBehaviour
{
    public float randomMoveX = 10.0f;
    public float randomMoveY = 10.0f;

    public float tiltMultiplier = 2.0f;

    private float rangeX;
    private float rangeY;

    Quaternion resRot = Quaternion.identity;
	
    private float tilt;
    private bool jump = false;
    private float ttilt;
    
    void Update()
    {
        rangeX = (Mathf.Sin(Time.time) + 2) / randomMoveX;
        rangeY = (Mathf.Sin(Time.time) + 2) / randomMoveY;

        // Sine stays in -1..1, so with the default 10 the range runs 0.1..0.3 and the offset, half
        // of it, runs 0.05..0.15; both axes share one phase.
        transform.localPosition = new Vector3(rangeX - (rangeX / 2),
                                              rangeY - (rangeY / 2),
                                              0);

        if (jump)
        {
            transform.RotateAround(transform.forward, 10 * Time.deltaTime);
        }
        else
        {
            ttilt = tilt * tiltMultiplier;

            if (!float.IsNaN(ttilt))
            {
                resRot = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(new Vector3(0, 0, ttilt)), 5 * Time.deltaTime);
            }

            // NaN results are skipped, so a bad tilt or slerp never reaches the transform.
            if (!(float.IsNaN(resRot.x) ||
               float.IsNaN(resRot.y) ||
               float.IsNaN(resRot.z) ||
               float.IsNaN(resRot.w)))
            {
                transform.localRotation = resRot;
            }
        }

    }

    /// <summary>
    /// Property which sets the tilt
    /// </summary>
    public float Tilt
    {
        get
        {
            return tilt;
        }
        set
        {
            if (!float.IsNaN(value))
            {
                tilt = value;
            }
        }
    }

    /// <summary>
    /// Sets the animation to the jumping mode
    /// </summary>
    /// <param name="isJumping">TRUE when ship is jumping, FALSE otherwise</param>
    public void jumping(bool isJumping)
    {
        jump = isJumping;
    }
}
