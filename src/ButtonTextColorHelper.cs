/*
 * Each frame, sets a TextMeshPro label to one of two Inspector colors depending on whether the
 * linked Button is interactable. Awake only logs an error when either reference is unassigned.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
public class ButtonTextColorHelper : MonoBehaviour
{
    [Header("可交互时的颜色")]
    [SerializeField] private Color interactableColor = Color.white;

    [Header("不可交互时的颜色")]
    [SerializeField] private Color nonInteractableColor = Color.gray;

    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI textMeshPro;

    private void Awake()
    {
        if (button == null)
        {
            Debug.LogError("ButtonTextColorHelper: Button reference is missing", this);
            return;
        }

        if (textMeshPro == null)
        {
            Debug.LogError("ButtonTextColorHelper: TextMeshPro reference is missing", this);
            return;
        }
    }
    private void Update()
    {
        // The colour is read every frame rather than on an event, so a change to interactable
        // shows on the next frame.
        textMeshPro.color = button.interactable ? interactableColor : nonInteractableColor;
    }
}
