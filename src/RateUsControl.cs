using UnityEngine;

public class RateUsControl : MonoBehaviour
{
    public string bundleIdentifier;
    string url;
    // Use this for initialization
    void Start()
    {
        url = "market://details?id=" + bundleIdentifier;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RateUs()
    {
        Application.OpenURL(url);
    }
}
