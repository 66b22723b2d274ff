/*
 * On start, loads the Home scene through LoadSceneControl after a random 3 to 5 second delay.
 */
using UnityEngine;

public class LoadControl : MonoBehaviour
{
    public LoadSceneControl loadCtrl;
    void Start()
    {
        float time = Random.Range(3f,5f);
        loadCtrl.LoadSceneFromLoad("Home",time);
    }
    void Update()
    {
        
    }
    void loadHome()
    {
    }
}
