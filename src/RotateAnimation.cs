/*
 * Spins its transform each frame by speed times the real seconds since the previous frame, so it
 * keeps turning while timeScale is zero. StopAnim and StartAnim pause and resume it.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{
    public float speed = -75f;

    private float lastTime;

    private bool isCancelled;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if(isCancelled)
        {
            return;
        }
        var time = Time.realtimeSinceStartup - lastTime;
        // Example: a speed of -75 over a 0.02 s frame turns -1.5 degrees.
        transform.Rotate(transform.forward * (time * speed));
        lastTime = Time.realtimeSinceStartup;
    }

    public void StopAnim()
    {
        isCancelled = true;
    }

    public void StartAnim()
    {
        isCancelled = false;
    }

}
