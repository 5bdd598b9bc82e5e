/*
 * A text bubble whose Init sets the shown text; subclasses extend Init and the frame hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pensee : MonoBehaviour
{
    [SerializeField]
    private Text texte;

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
    }

    public virtual void Init(string txt)
    {
        texte.text = txt;
    }
}
