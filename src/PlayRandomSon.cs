using UnityEngine;

public class PlayRandomSon : MonoBehaviour
{
    [SerializeField]
    private AudioSource son;

    [SerializeField]
    private float volumeMin = 0.8f;

    [SerializeField]
    private float volumeMax = 1f;

    [SerializeField]
    private float pitchMin = 0.8f;

    [SerializeField]
    private float pitchMax = 1f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each play picks a new volume and pitch within the serialized ranges to vary repeated sounds.
    /// </summary>
    public void PlaySonRandom()
    {
        son.volume = Random.Range(volumeMin, volumeMax);
        son.pitch = Random.Range(pitchMin, pitchMax);
        son.Play();
    }
}
