/*
 * Logs one hero record looked up by id, then clones the HeroUI template under the parent once per
 * hero and hides the template. It then sets the parent's height to fit a five-column grid.
 */
using System.Collections.Generic;
using Es;
using UnityEngine;

public class HeroListExample : MonoBehaviour
{
    public HeroUI hero;
    public RectTransform herosParent;

    private void Start()
    {
        How_To_Get_Data_By_Id();
        How_To_Get_DataList();
    }

    private void How_To_Get_Data_By_Id()
    {
        Hero hero = DataTables.GetHero(1001);
        Debug.Log("Hero's name is " + hero.Name);
    }

    private void How_To_Get_DataList()
    {
        List<Hero> list = DataTables.GetHeroList();

        foreach (var item in list)
        {
            // HeroUI.AdjustPosition subtracts one from the sibling index. If the template is the
            // parent's first child, the first clone gets grid slot 0.
            HeroUI go = Instantiate(hero, herosParent);
            go.gameObject.SetActive(true);
            go.SetConfig(item);
        }

        this.hero.gameObject.SetActive(false);
        AdjustScrollContentSize(list.Count);
    }

    private void AdjustScrollContentSize(int herosCount)
    {
        // Rows are count / 5 rounded up times the padded card height. For example, 12 heroes give
        // 3 rows and 10 give 2.
        herosParent.sizeDelta = new Vector2(herosParent.sizeDelta.x, ((herosCount + 4) / 5) * hero.GetSize().y);
    }
}
