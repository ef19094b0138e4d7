/*
 * Keeps one persistent DataManager and converts the game's Data object to and from a JSON string
 * stored in PlayerPrefs under the key "Data". Instance() finds or creates the component, keeps it
 * across scene loads and runs Init once, while Awake removes any other copy. LoadData deserializes
 * the stored string and builds defaults when nothing is stored. It also upgrades saves whose theme
 * status list has exactly three rows. SaveData writes the object back and flushes PlayerPrefs.
 */
using UnityEngine;
using VelnoLia.TunnelRush;
using VRTunnelRace.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
    private bool isInit = false;
    private static DataManager _instance;
    /// <summary>
    /// Only a call made while the cache is empty does the lookup; later calls return the cached
    /// reference. isInit keeps Init from running twice on the same component.
    /// </summary>
    public static DataManager Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<DataManager>();
            if (_instance == null)
            {
                _instance = new GameObject("DataManager").AddComponent<DataManager>();
            }
            // This applies to a component found in the scene as well as to one created here.
            DontDestroyOnLoad(_instance.gameObject);
            if (!_instance.isInit)
            {
                _instance.isInit = true;
                _instance.Init();
            }
        }
        return _instance;
    }

    protected void Awake()
    {
        // Any DataManager other than one already held in _instance removes its whole GameObject.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }

    }

    public void Init()
    {

    }

    public Data LoadData()
    {
        string savedString = PlayerPrefs.GetString("Data", string.Empty);
        Debug.Log(savedString);
        // An empty stored string deserializes to null, which sends control to the fresh-data
        // branch.
        Data savedData = JsonConvert.DeserializeObject<Data>(savedString);
        // This fresh object from the Data constructor is the whole result on a first run, and on
        // an upgrade it supplies the default values.
        Data currentData = new Data();

        if (savedData == null)
        {
            Debug.Log("null data");
            // The constructor leaves IndexThemeStatus empty, so four rows are filled in below: six
            // entries in the first row and five in each of the others, all true.
            savedData = currentData;

            //Init
            savedData.IndexThemeStatus = new List<List<bool>>()
            {
                new List<bool>() { true, true, true, true, true, true },
                new List<bool>() { true, true, true, true, true },
                new List<bool>() { true, true, true, true, true },
                new List<bool>() { true, true, true, true, true }
            };
        }
        else
        {
            Debug.Log("co data");
            //Update Purchase
            if(savedData.IndexThemeStatus == null)
            {
                savedData.IndexThemeStatus = new List<List<bool>>()
                {
                    new List<bool>() { true, true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true }
                };
            }
            // A list with exactly three rows is treated as an older save. The list is rebuilt with
            // four all-true rows, which discards the old entries. Owning Theme1 or Theme2 grants
            // isBoughtPro, and isBoughtTheme3, CreditRewards and isRate go back to the constructor
            // values false, 0 and false.
            if (savedData.IndexThemeStatus.Count == 3)//Add Theme4
            {
                savedData.IndexThemeStatus = new List<List<bool>>()
                {
                    new List<bool>() { true, true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true },
                    new List<bool>() { true, true, true, true, true }
                };

                if (savedData.isBoughtTheme1 || savedData.isBoughtTheme2)
                {
                    savedData.isBoughtPro = true;
                }

                savedData.isBoughtTheme3 = currentData.isBoughtTheme3;

                savedData.CreditRewards = currentData.CreditRewards;
                savedData.isRate = currentData.isRate;
            }
        }

        if (savedData.IndexThemeStatus == null)
        {
            savedData.IndexThemeStatus = new List<List<bool>>()
            {
                new List<bool>() { true, true, true, true, true, true },
                new List<bool>() { true, true, true, true, true },
                new List<bool>() { true, true, true, true, true },
                new List<bool>() { true, true, true, true, true }
            };
        }
        return savedData;
    }

    public void SaveData(Data data)
    {
        // Newtonsoft serializes the public fields, so a later LoadData restores these same values.
        string savedString = JsonConvert.SerializeObject(data);
        PlayerPrefs.SetString("Data", savedString);
        // Save writes PlayerPrefs to storage now rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
