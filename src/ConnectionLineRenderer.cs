/*
 * Draws a jittering line between two objects. Each frame it lays vertices along the line between
 * them, about segmentsPerUnit per unit of distance, and pushes every inner vertex by a wandering
 * offset from its own PointOffsetData. Offsets steer toward target velocities that flip at
 * ±maxOffset or at random. Show and HideAndDestroy animate extent, which scales how far the inner
 * vertices reach from object1, while both end vertices stay on the objects. Nothing is drawn until
 * both objects are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(LineRenderer))]
public class ConnectionLineRenderer : MonoBehaviour
{
    private class PointOffsetData
    {
        public Vector2 currentPointOffset;
        public Vector2 currentOffsetVelocity;
        public Vector2 targetOffsetVelocity;

        public PointOffsetData(float maxVelocity, float maxOffset)
        {
            // Each axis starts aiming at full speed in a random direction, with the offset
            // anywhere in ±maxOffset and no current velocity.
            targetOffsetVelocity.x = Random.Range(0f, 1f) < 0.5f ? maxVelocity : -maxVelocity;
            targetOffsetVelocity.y = Random.Range(0f, 1f) < 0.5f ? maxVelocity : -maxVelocity;
            currentPointOffset.x = Random.Range(-maxOffset, maxOffset);
            currentPointOffset.y = Random.Range(-maxOffset, maxOffset);
            currentOffsetVelocity = Vector2.zero;
        }
        public void Update(float deltaTime, float maxOffset, float acceleration, float maxVelocity, float probabilityOfSuddenChange)
        {
            if (currentOffsetVelocity != targetOffsetVelocity)
            {
                // Velocity moves at most acceleration × deltaTime toward the target per call; e.g.
                // 5 × 0.016 = 0.08, so reversing one axis from +0.5 to −0.5 takes about 13 frames.
                float tinyStep = deltaTime * acceleration;
                currentOffsetVelocity = Vector2.MoveTowards(currentOffsetVelocity, targetOffsetVelocity, tinyStep);
            }
            currentPointOffset += currentOffsetVelocity * deltaTime;
            bool xInLimits = true;
            bool yInLimits = true;
            // Past a bound the target turns back inward; the offset can overshoot while the
            // velocity is still reversing.
            if (currentPointOffset.x < -maxOffset)
            {
                targetOffsetVelocity.x = maxVelocity;
                xInLimits = false;
            }
            else if (currentPointOffset.x > maxOffset)
            {
                targetOffsetVelocity.x = -maxVelocity;
                xInLimits = false;
            }
            if (currentPointOffset.y < -maxOffset)
            {
                targetOffsetVelocity.y = maxVelocity;
                yInLimits = false;
            }
            else if (currentPointOffset.y > maxOffset)
            {
                targetOffsetVelocity.y = -maxVelocity;
                yInLimits = false;
            }
            // Axes at a bound skip the random flip, which could send the target outward again.
            if (xInLimits && Random.Range(0f, 1f) < probabilityOfSuddenChange)
            {
                targetOffsetVelocity.x = -targetOffsetVelocity.x;
            }
            if (yInLimits && Random.Range(0f, 1f) < probabilityOfSuddenChange)
            {
                targetOffsetVelocity.y = -targetOffsetVelocity.y;
            }
        }
    }
    private const float ANIMATION_SPEED = 0.6f;
    [SerializeField]
    private GameObject object1;
    [SerializeField]
    private GameObject object2;
    [SerializeField]
    private int segmentsPerUnit = 2;

    [SerializeField]
    private float maxOffset = 0.5f;
    [SerializeField]
    private float roughnessOfMovement = 5f;
    [SerializeField]
    private float speedOfVibration = 0.5f;
    [SerializeField]
    private float probabilityOfSuddenChange = 0.05f;
    private LineRenderer lineRend;
    private List<PointOffsetData> pointOffsets = new List<PointOffsetData>();
    private float extent;

    private void Awake()
    {
        lineRend = GetComponentInChildren<LineRenderer>();
    }

    private void Update()
    {
        if (!object1 || !object2)
            return;
        RenderLaser(Time.deltaTime);
    }

    private void RenderLaser(float deltaTime)
    {
        Vector3 difference = object2.transform.position - object1.transform.position;
        float distance = difference.magnitude;
        // At least two vertices keep both ends; e.g. distance 3.4 with 2 per unit gives floor(6.8)
        // = 6 vertices.
        int pointCount = Mathf.Max(2, Mathf.FloorToInt(distance * segmentsPerUnit));
        Vector3 unitVector = difference / distance;
        lineRend.SetVertexCount(pointCount);
        lineRend.SetPosition(0, object1.transform.position);
        lineRend.SetPosition(pointCount - 1, object2.transform.position);
        Vector3 segmentPosition = Vector3.zero;
        segmentPosition.z = object1.transform.position.z;
        for (int i = 1; i < pointCount - 1; i++)
        {
            segmentPosition = object1.transform.position + (i * unitVector);
            int offsetIndex = i - 1;
            PointOffsetData inner;
            // Offset data is created on demand and kept when the line shortens, so a vertex
            // resumes its motion if the line grows back.
            if (offsetIndex >= pointOffsets.Count)
            {
                inner = new PointOffsetData(speedOfVibration, maxOffset);
                pointOffsets.Add(inner);
            }
            else
                inner = pointOffsets[offsetIndex];
            // Inner vertex i sits i / segmentsPerUnit along the unit direction from object1, times
            // extent, replacing the x and y set above; e.g. vertex 3 at 2 per unit and extent 0.5
            // sits 0.75 units out. The last vertex stays on object2.
            segmentPosition.x = object1.transform.position.x + ((float)i / segmentsPerUnit) * unitVector.x * extent;
            segmentPosition.y = object1.transform.position.y + ((float)i / segmentsPerUnit) * unitVector.y * extent;
            inner.Update(deltaTime, maxOffset, roughnessOfMovement, speedOfVibration, probabilityOfSuddenChange);
            segmentPosition += (Vector3)inner.currentPointOffset;
            lineRend.SetPosition(i, segmentPosition);
        }
    }
    public void SetObjects(GameObject obj1, GameObject obj2)
    {
        this.object1 = obj1;
        this.object2 = obj2;
    }

    public void Show()
    {
        StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        // extent climbs to 1 over ANIMATION_SPEED seconds of unscaled time, so a zero time scale
        // does not stall it; from 0 this takes 0.6 s.
        while (extent < 1)
        {
            extent = Mathf.MoveTowards(extent, 1f, Time.unscaledDeltaTime / ANIMATION_SPEED);
            yield return null;
        }
    }
    private IEnumerator HideAndDestroyCoroutine()
    {
        while (extent > 0)
        {
            extent = Mathf.MoveTowards(extent, 0f, Time.unscaledDeltaTime / ANIMATION_SPEED);
            yield return null;
        }
        Destroy(gameObject);
    }

    public void HideAndDestroy()
    {
        // Stopping a running Show keeps two coroutines from driving extent in opposite directions;
        // the object is destroyed once extent reaches 0.
        StopAllCoroutines();
        StartCoroutine(HideAndDestroyCoroutine());
    }
}
