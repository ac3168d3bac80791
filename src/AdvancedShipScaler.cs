/*
 * Scales this object from its starting scale by a factor that follows the main camera's
 * orthographic size, interpolated between two configured endpoints, and recomputes only when that
 * size changes.
 */
using UnityEngine;

public class AdvancedShipScaler : MonoBehaviour
{
    [SerializeField]
    private float minCameraSize;
    [SerializeField]
    private float minSizeScalingFactor;
    [SerializeField]
    private float maxCameraSize;
    [SerializeField]
    private float maxSizeScalingFactor;

    float lastCameraSize;
    Camera cam;
    Vector3 defaultScale;

    void Start()
    {
        cam = Camera.main;
        defaultScale = transform.localScale;
    }


    void Update()
    {
        // lastCameraSize starts at 0, so the first Update rescales unless the camera size is also
        // 0.
        if (lastCameraSize == cam.orthographicSize)
        {
            return;
        }

        // Rescale so that the ship doesn't get too small
        float newMinimalScalingFactor = Mathf.Lerp(minSizeScalingFactor, maxSizeScalingFactor,
                                                    (cam.orthographicSize - minCameraSize)/(maxCameraSize - minCameraSize));
        // Example: sizes 5 to 15 with factors 1 to 2; a size of 10 gives t = 0.5 and factor 1.5.
        // Mathf.Lerp clamps t, so sizes outside the range keep the endpoint factors.
        transform.localScale = defaultScale * newMinimalScalingFactor;
        lastCameraSize = cam.orthographicSize;
    }
}
