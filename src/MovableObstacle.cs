/*
 * Moves the object each frame by movementSpeed per second along its own axes, but only while
 * toMove is set and a renderer on it or a child is visible.
 */
using UnityEngine;

public class MovableObstacle : MonoBehaviour
{
    [SerializeField] private Vector3 movementSpeed;
    [SerializeField] private bool toMove;

    // Update is called once per frame
    void Update()
    {

        if (toMove && GetComponentInChildren<Renderer>().isVisible)
        {
            transform.Translate(movementSpeed * Time.deltaTime);
        }
    }
}
