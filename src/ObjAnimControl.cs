using UnityEngine;
using UnityEngine.Events;

public class ObjAnimControl : MonoBehaviour
{
    public UnityEvent[] NextStep;
   
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySound(int n)
    {
        SettingsManager.Instance.PlayAtOnce(n);
    }

    /// <summary>
    /// Only the first NextStep entry is invoked, so the array must not be empty.
    /// </summary>
    public void GotoNextStep()
    {
        NextStep[0].Invoke();
    }
}
