/*
 * Destroys its game object timeToDie seconds after it starts, five by default.
 */
using UnityEngine;

public class DieSoon : MonoBehaviour
{
    [SerializeField] private float timeToDie = 5;

    void Start()
    {
        Destroy(gameObject, timeToDie);
    }
}
