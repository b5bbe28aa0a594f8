/*
 * Keeps the camera at a fixed world offset from target after all Update calls and points it at the
 * target.
 */
using UnityEngine;

public class TopDownCamera : MonoBehaviour
{
    public Transform target;    
    public float height = 10f;
    public float distance = 20f;    

    void Start()
    {

    }

    void LateUpdate()
    {
        Vector3 targetPosition = target.position;
        // Example: a target at (2, 0, 5) with the defaults puts the camera at (2, 10, -15).
        Vector3 desiredPosition = targetPosition - Vector3.forward * distance + Vector3.up * height;

        transform.position = desiredPosition;
        transform.LookAt(targetPosition);
    }
}
