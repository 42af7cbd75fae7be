/*
 * Loads the DataTables in Awake, before any Start-time lookups.
 */
using UnityEngine;

public class InitializeEasySpreadsheet : MonoBehaviour
{
    readonly  Es.DataTables   _dataTables    = new Es.DataTables();

    void Awake()
    {
        _dataTables.Load(new EasySpreadsheet.EsDataLoaderResources());
    }
}
