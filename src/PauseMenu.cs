/*
 * Picks one of four face sprites from a success ratio: 0.9 and up gives faces[0], 0.75 and up
 * faces[1], 0.55 and up faces[2], and anything else faces[3]. Example: 0.8 shows faces[1], and NaN
 * or negative values fall to faces[3].
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private Sprite[] faces;

    [SerializeField]
    private Image faceImage;

    public void SetFace(float success)
    {
        if (success >= 0.9f)
        {
            faceImage.sprite = faces[0];
        }
        else if (success >= 0.75f)
        {
            faceImage.sprite = faces[1];
        }
        else if (success >= 0.55f)
        {
            faceImage.sprite = faces[2];
        }
        else
        {
            faceImage.sprite = faces[3];
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
