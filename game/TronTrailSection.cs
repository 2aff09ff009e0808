/*
 * A plain record of one trail point: position, up direction and time. The two-argument constructor
 * leaves upDir as the zero vector.
 */
using UnityEngine;

class TronTrailSection
{
    public Vector3 point;
    public Vector3 upDir;
    public float time;

    public TronTrailSection()
    {
    }

    public TronTrailSection(Vector3 p, float t)
    {
        this.point = p;
        this.time = t;
    }
}
