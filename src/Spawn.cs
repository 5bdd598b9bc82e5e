using UnityEngine;

public class Spawn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Draws the spawn point in the editor only.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, .5f);
    }
}
