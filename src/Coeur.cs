/*
 * Shows one heart of the life bar as 0 to 4 quarters. SetVie swaps the sprite by quarter count and
 * hides the image at zero, doing nothing when the count is unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coeur : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Sprite sprite4;
    [SerializeField]
    private Sprite sprite3;
    [SerializeField]
    private Sprite sprite2;
    [SerializeField]
    private Sprite sprite1;
    /// <summary>
    /// Starts at 4, so a first call with 4 returns early and the image keeps the sprite set in the
    /// scene.
    /// </summary>
    private int nb = 4;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetVie(int morceaux)
    {
        if (nb == morceaux)
        {
            return;
        }
        nb = morceaux;
        switch (morceaux)
        {
            case 0:
                image.enabled = false;
                break;
            case 1:
                image.sprite = sprite1;
                image.enabled = true;
                break;
            case 2:
                image.sprite = sprite2;
                image.enabled = true;
                break;
            case 3:
                image.sprite = sprite3;
                image.enabled = true;
                break;
            case 4:
                image.sprite = sprite4;
                image.enabled = true;
                break;
            // Values outside 0..4 are still stored in nb but leave the image as it was.
            default:
                break;
        }
    }
}
