/*
 * Oscillates the object's local scale and rotation around the values captured in Awake. It uses
 * real time, so the motion keeps going when Time.timeScale is zero.
 */
using UnityEngine;

public class SinScaler : MonoBehaviour
{
    public float scaleSpd;
    public float scaleSize;

    public Vector3 rotSpd;
    public Vector3 rotAmt;  

    Vector3 startRot;
    Vector3 startScale;

    private void Awake() {
        startRot = transform.localRotation.eulerAngles;
        startScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // (sin + 1) / 2 stays in 0..1, so the scale only grows from startScale, adding at most
        // scaleSize to each axis.
        transform.localScale = startScale + Vector3.one * ((Mathf.Sin(Time.realtimeSinceStartup * scaleSpd) + 1)/2) * scaleSize;

        Vector3 eulers = startRot;
        eulers.x += Mathf.Sin(Time.realtimeSinceStartup * rotSpd.x) * rotAmt.x;
        eulers.y += Mathf.Sin(Time.realtimeSinceStartup * rotSpd.y) * rotAmt.y;
        eulers.z += Mathf.Sin(Time.realtimeSinceStartup * rotSpd.z) * rotAmt.z;
        transform.localRotation = Quaternion.Euler(eulers);
    }
}
