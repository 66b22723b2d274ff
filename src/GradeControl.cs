/*
 * Adapts one object to the saved "Grade" (default 0), which HomeManager.LoadScene stores. Each
 * non-empty array is indexed by that grade to choose the sprite, position, visibility, drag state,
 * color and which entry of objs is shown. Every non-empty array must have an entry at the grade
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeControl : MonoBehaviour {

    public string levelMode;

    public bool[] isVisible;

    public bool[] isEnable;

    public Sprite[] mySprs;

    public GameObject[] myPoses;    

    public GameObject[] objs;

    public Color[] myClrs;

    int grade;

    void Start () {
 
        InitSetup();
    }

    public void InitSetup() {

        grade = PlayerPrefs.GetInt("Grade" , 0);
        
        if (mySprs.Length > 0)
        {
            if (mySprs[grade] != null)
            {
                gameObject.SetSprite(mySprs[grade]);
            }
        }

        if (myPoses.Length > 0)
        {
            if (myPoses[grade] != null)
            gameObject.SetPosition(myPoses[grade]);
        }
        
        if (isVisible.Length > 0)
        gameObject.SetActive(isVisible[grade]);

        if (isEnable.Length > 0)
        gameObject.EnableDrag(isEnable[grade]);
        
        if (myClrs.Length > 0)
        gameObject.SetColor(myClrs[grade]);

        if (objs.Length > 0)
        {
            // Every entry of objs is turned off first so only objs[grade] stays active; for grade
            // 2 that is objs[2].
            objs.Active(false);
            objs[grade].SetActive(true);
        }
    }
}
