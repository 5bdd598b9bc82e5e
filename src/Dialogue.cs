/*
 * Fills a dialogue box with its text and two answer labels. The second answer's button is hidden
 * when its label is empty.
 */
using UnityEngine;
using UnityEngine.UI;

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

    public void Init(string txt, string reponse0, string reponse1)
    {
        texte.text = txt;
        bouton0.text = reponse0;
        if(reponse1 != string.Empty)
        {
            bouton1.text = reponse1;
            // The label sits inside a button object, so it is the parent that gets shown or
            // hidden.
            bouton1.transform.parent.gameObject.SetActive(true);
        }else
        {
            bouton1.transform.parent.gameObject.SetActive(false);
        }
    }
}
