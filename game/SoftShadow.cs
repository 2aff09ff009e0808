/*
 * Keeps a shadow object flat on the ground under its parent. It copies the parent's x and z plus a
 * fixed offset, and holds y at a set height, or drops the shadow far below when the parent falls
 * low. Awake caches the parent, its rigidbody and the offset. Start places the shadow once and
 * sets priority to none when there is no rigidbody. LateUpdate refreshes the shadow at a rate
 * chosen by priority. The visibility callbacks switch priority between realtime, while a camera
 * sees the shadow, and none, while no camera does.
 */
using UnityEngine;

public class SoftShadow : MonoBehaviour
{
    public enum ePriority
    {
        none = 0,
        low = 1,
        high = 2,
        realtime = 3,
    }

    Transform par;
    Transform tr;
    Rigidbody rb;
    /// <summary>
    /// Starting local offset, captured in Awake; only its x and z are used when placing the shadow.
    /// </summary>
    Vector3 relPos;
    Vector3 parPos;
    Vector3 lastParPos;
    Vector3 parRot;
    Vector3 lastParRot;
    Transform camTr;
    /// <summary>
    /// Seconds since the last refresh under low or high priority; reset to zero on each refresh.
    /// </summary>
    float lowPriTime;
    /// <summary>
    /// Frames since the last realtime refresh, compared against the distance-based skip count.
    /// </summary>
    int frameCount;

    public ePriority priority = ePriority.high;
    public bool calcRotate = true;

    void Awake()
    {
        par = transform.parent;
        tr = transform;
        // May be null; Start then sets priority to none, though OnBecameVisible can still raise it
        // to realtime later.
        rb = par.rigidbody;
        relPos = tr.localPosition;
    }

    Transform GetCameraTransform()
    {
        if (Camera.main != null)
            return Camera.main.transform;
        if (PopupLayer.mainCamera != null)
            return PopupLayer.mainCamera.transform;
        if (MenuLayer.mainCamera != null)
            return MenuLayer.mainCamera.transform;
        return null;
    }

    void Start()
    {
        parPos = par.position;
        // Height is fixed at 0.08 while the parent is above -0.5, otherwise -10000 to hide the
        // shadow. For example, parent (3, 1, 20) with relPos x 0.2 and z -0.1 gives (3.2, 0.08,
        // 19.9).
        tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000f, parPos.z + relPos.z);
        if (calcRotate)
        {
            // 90 degrees about x lays the shadow flat, and only the parent's yaw is copied.
            tr.rotation = Quaternion.Euler(90f, par.rotation.eulerAngles.y, 0f);
        }
        if (rb == null)
        {
            priority = ePriority.none;
        }
        camTr = GetCameraTransform();
    }

    void LateUpdate()
    {
        // Priority none matches no case, so the shadow stays where it was last placed.
        switch (priority)
        {
            case ePriority.low:
                lowPriTime += Time.deltaTime;
                // Refreshes at most once a second, and only while the body is awake and faster
                // than sqrt(10), about 3.16 units per second.
                if (lowPriTime > 1f && rb != null && !rb.IsSleeping() && rb.velocity.sqrMagnitude > 10f)
                {
                    lowPriTime = 0f;
                    parPos = par.position;
                    tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000f, parPos.z + relPos.z);
                    if (calcRotate)
                        tr.rotation = Quaternion.Euler(90f, par.rotation.eulerAngles.y, 0f);
                }
                break;
            case ePriority.high:
                lowPriTime += Time.deltaTime;
                // Refreshes once a second whether or not the parent moves.
                if (lowPriTime > 1f)
                {
                    lowPriTime = 0f;
                    parPos = par.position;
                    tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000f, parPos.z + relPos.z);
                    if (calcRotate)
                        tr.rotation = Quaternion.Euler(90f, par.rotation.eulerAngles.y, 0f);
                }
                break;
            case ePriority.realtime:
                parPos = par.position;
                // Skip count is the z distance from the camera divided by 15, rounded. At 45 units
                // it is 3: frame counts 1 and 2 return early, and 3 refreshes and resets. At 7
                // units or behind the camera it rounds to 0 or less, so every frame refreshes.
                float distance = parPos.z - camTr.position.z;
                int skipFrames = Mathf.RoundToInt(distance / 15f);
                if (++frameCount < skipFrames)
                    return;
                frameCount = 0;
                tr.position = new Vector3(parPos.x + relPos.x, parPos.y > -0.5f ? 0.08f : -10000f, parPos.z + relPos.z);
                if (calcRotate)
                    tr.rotation = Quaternion.Euler(90f, par.rotation.eulerAngles.y, 0f);
                break;
        }
    }

    void OnBecameVisible()
    {
        priority = ePriority.realtime;
    }

    void OnBecameInvisible()
    {
        // Sets priority to none rather than back to low or high, so the shadow freezes until it is
        // visible again.
        priority = ePriority.none;
    }
}
