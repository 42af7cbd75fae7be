/*
 * Each frame, picks the text colour for a TextMeshPro label from the colour of a reference Image.
 * The first ColorMapping whose image colour matches within the tolerance supplies the text colour;
 * otherwise the default is used. ColorMapping is the serializable pair held by the Inspector list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
[System.Serializable]
public class ColorMapping
{
    public Color imageColor;
    public Color textColor;
}

public class TextToImageSyncHelper : MonoBehaviour
{
    public Image referenceImage;
    public TextMeshProUGUI textComponent;

    [SerializeField] public Color defaultTextColor = Color.white;
    [SerializeField] public List<ColorMapping> colorMappings = new List<ColorMapping>();

    [SerializeField] public float colorTolerance = 0.1f;

    void Start()
    {
        if (referenceImage == null)
        {
            Debug.LogError("Reference Image is not set in TextToImageSyncHelper component on GameObject " + gameObject.name);
        }

        if (textComponent == null)
        {
            Debug.LogError("Text Component is not set in TextToImageSyncHelper component on GameObject " + gameObject.name);
        }
    }
    void Update()
    {
        UpdateTextColor();
    }

    private void UpdateTextColor()
    {
        if (referenceImage == null || textComponent == null)
            return;

        // List order matters: when tolerance ranges overlap, earlier mappings shadow later ones.
        foreach (var colorMapping in colorMappings)
        {
            if (IsColorApproximatelyEqual(referenceImage.color, colorMapping.imageColor, colorTolerance))
            {
                textComponent.color = colorMapping.textColor;
                return;
            }
        }

        textComponent.color = defaultTextColor;
    }

    private bool IsColorApproximatelyEqual(Color colorA, Color colorB, float tolerance)
    {
        // Every channel, including alpha, must differ by strictly less than the tolerance. With
        // 0.1, red 0.5 matches 0.55 but not 0.65. A tolerance of 0 matches nothing.
        return Mathf.Abs(colorA.r - colorB.r) < tolerance &&
               Mathf.Abs(colorA.g - colorB.g) < tolerance &&
               Mathf.Abs(colorA.b - colorB.b) < tolerance &&
               Mathf.Abs(colorA.a - colorB.a) < tolerance;
    }
}
