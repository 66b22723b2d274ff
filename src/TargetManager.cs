/*
 * Shows a level-select grid whose unlock state is stored in PlayerPrefs as a string under the key
 * levelMode. Start seeds a missing key with "100000", sizes lockBools to that string's length and
 * applies it through Dolock. LevelEndCheck counts unlocked entries and, when not all are unlocked,
 * stores CommonManager.UpdateLevels of the saved string. It then reapplies the locks 0.3 s later.
 */
using UnityEngine;

public class TargetManager: MonoBehaviour
{
    public string levelMode;
    public string levelStr;
    public GameObject lockP;
    public GameObject btnP;
    public GameObject[] locks;
    public GameObject[] btns;
    public GameObject[] texts;
    public bool[] lockBools;

    // Use this for initialization
    void Start()
    { 
        // GetString returns an empty string for a missing key, so only the first run writes the
        // default.
        if(PlayerPrefs.GetString(levelMode) == string.Empty)
        {
            PlayerPrefs.SetString(levelMode, "100000");
        }
        levelStr = PlayerPrefs.GetString(levelMode);
        // The length is fixed here; with the six-character default, locks and btns need at least
        // six entries.
        lockBools = new bool[levelStr.Length];
        Dolock();
        if (texts.Length > 0)
        { 
            texts[0].SetActive(true);
            texts[1].SetActive(false);
        }
    }//start

    // Update is called once per frame
    void Update()
    {

    }//update

    public void HidePop()
    {
        this.gameObject.VisibleObj(false);
    }

    public void Dolock()
    {
        print("Dolock");
        print(PlayerPrefs.GetString(levelMode));
        lockBools.CheckLevels(PlayerPrefs.GetString(levelMode));
        for (int i = 0; i < lockBools.Length; i++)
        {
            // A true entry hides its lock and enables its button; false does the reverse.
            if (lockBools[i])
            {
                locks[i].SetActive(false);
                btns[i].EnableDrag(true);
            }//if lock false
            else
            {
                locks[i].SetActive(true);
                btns[i].EnableDrag(false);
            }//lock true
        }//for lockBools
    }//do lock

    public void LevelEndCheck()
    {
        if (texts.Length > 0)
        { 
            texts[0].SetActive(false);
            texts[1].SetActive(true);
        }
        int levelPassNo = 0;
        for (int i = 0; i < lockBools.Length; i++)
        {
            if (lockBools[i])
            {
                levelPassNo++;
            }
        }//lockBools

        print(levelPassNo);

        if (levelPassNo < lockBools.Length)
        { 
            PlayerPrefs.SetString(levelMode, CommonManager.UpdateLevels(PlayerPrefs.GetString(levelMode), levelPassNo));
        }
        Invoke("Dolock", 0.3f);
        this.gameObject.VisibleObj(true);
    }//level End Check
}//class
