using UnityEngine;

public class sonCadence : MonoBehaviour
{

    private float distEcoule;

    public float distSon = 1;

    private AudioSource son;

    /// <summary>
    /// Plays one step sound each time distSon is walked; the remainder carries over so spacing
    /// stays even.
    /// </summary>
    public void avance(float dist)
    {
        distEcoule += dist;
        if (distEcoule > distSon)
        {
            distEcoule -= distSon;
            // Toggling the component restarts a clip that has play-on-awake set.
            son.enabled = false;
            son.enabled = true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        son = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
