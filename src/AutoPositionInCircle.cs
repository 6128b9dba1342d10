/*
 * Places each child of this object evenly around a horizontal circle of the serialized radius,
 * centred on this object, once at Start.
 */
using UnityEngine;

public class AutoPositionInCircle : MonoBehaviour
{
    [SerializeField]
    float radius = 5f;
    int numObjects = 10;
    void Start()
    {
        numObjects = transform.childCount;
        Vector3 center = this.transform.position;
        for (int i = 0; i < numObjects; i++)
        {
            // With 4 children, child 1 gets ratio 0.25 and angle π/2, so x = radius and z = 0;
            // child 0 sits at z = radius.
            float ratio = (i * 1.0f) / numObjects;
            float angle = ratio * Mathf.PI * 2;
            float x = Mathf.Sin(angle) * radius;
            float z = Mathf.Cos(angle) * radius;

            Vector3 pos = new Vector3(x, 0, z) + center;

            Transform child = this.transform.GetChild(i);
            child.position = pos;
        }
    }

    /// <summary>
    /// Returns a point at a random angle on a circle around center in the XY plane, keeping
    /// center's z.
    /// </summary>
    Vector3 RandomCircle(Vector3 center, float radius)
    {
        float ang = Random.value * 360;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }
}
