/*
 * Fills one hero card from a Hero record and places it in a five-column grid. SetConfig tints the
 * frame by quality, loads the icon sprite from Resources by path, and shows as many star objects
 * as the record's Star value. Start offsets the card from its starting local position using its
 * padded, scaled size.
 */
using Es;
using UnityEngine;
using UnityEngine.UI;

public class HeroUI : MonoBehaviour
{
    public Image frame;
    public Image icon;
    public Text heroName;
    public GameObject[] Stars;

    public void SetConfig(Hero cfg)
    {
        frame.color = QualityColor(cfg.Quality);
        icon.sprite = Resources.Load<Sprite>(cfg.Icon);
        heroName.text = cfg.Name;

        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(i < cfg.Star);
        }
    }

    public static Color QualityColor(int quality)
    {
        switch (quality)
        {
            case 1:
                return Color.white;
            case 2:
                return new Color(0.3f, 0.8f, 0.3f, 1);
            case 3:
                return new Color(0.3f, 0.3f, 0.9f, 1);
            case 4:
                return new Color(0.9f, 0.4f, 0.9f, 1);
            case 5:
                return new Color(1f, 0.82f, 0.01f, 1);
        }

        return Color.white;
    }

    private void Start()
    {
        AdjustPosition();
    }

    private void AdjustPosition()
    {
        RectTransform rect = this.transform as RectTransform;
        // One preceding sibling is assumed. For example, sibling index 8 gives index 7, which is
        // column 2, row 1: two widths right and one height down.
        int index = rect.GetSiblingIndex() - 1;
        Vector3 initialPos = rect.localPosition;
        Vector2 size = GetSize();
        int columns = 5;
        rect.localPosition = initialPos + new Vector3((index % columns) * size.x, -(index / columns) * size.y, 0);
    }

    public Vector2 GetSize()
    {
        RectTransform rect = transform as RectTransform;
        // Adds 15 units of spacing on each axis before scaling.
        Vector2 originSize = rect.sizeDelta + new Vector2(15, 15);
        return originSize * rect.localScale;
    }
}
