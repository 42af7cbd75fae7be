/*
 * Logs the quest with id 2, then clones the QuestUI template under the parent once per quest
 * record. Each clone is filled from its record, and the template is hidden afterwards.
 */
using System.Collections.Generic;
using Es;
using UnityEngine;

public class QuestListExample : MonoBehaviour
{
    public QuestUI quest;
    public Transform questsParent;

    void Start()
    {
        How_To_Get_Data_By_Id();
        How_To_Get_DataList();
    }

    private void How_To_Get_Data_By_Id()
    {
        Quest quest = DataTables.GetQuest(2);
        Debug.Log("Quest's name is " + quest.Name);
    }

    private void How_To_Get_DataList()
    {
        List<Quest> list = DataTables.GetQuestList();

        foreach (var item in list)
        {
            QuestUI go = Instantiate<QuestUI>(quest, questsParent);
            // Activation is explicit so clones still show if the template starts inactive.
            go.gameObject.SetActive(true);
            go.SetConfig(item);
        }

        this.quest.gameObject.SetActive(false);
    }
}
