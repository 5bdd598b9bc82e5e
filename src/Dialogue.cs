using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialogue box with a text and one or two answer buttons.
/// </summary>
public class Dialogue : MonoBehaviour
{
    [SerializeField]
    private Text texte;
    [SerializeField]
    private Text bouton0;
    [SerializeField]
    private Text bouton1;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Init(string t0, string b0, string b1)
    {
        texte.text = t0;
        bouton0.text = b0;
        // An empty second answer hides that button, leaving one choice.
        if(b1 != string.Empty)
        {
            bouton1.text = b1;
            bouton1.transform.parent.gameObject.SetActive(true);
        }else
        {
            bouton1.transform.parent.gameObject.SetActive(false);
        }
    }
}
