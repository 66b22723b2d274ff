/*
 * While pulsating, the object's scale oscillates every frame around startScale by up to 0.1 either
 * way. An attached CanvasGroup that is not interactable pauses the pulse. StopPulsate ends the
 * pulse and restores startScale.
 */
using UnityEngine;

public class Pulsate : MonoBehaviour
{
    private bool isClicked;
    private bool isEnabled;

    CanvasGroup canvasGrp;
    public bool Pulsating = true;
    private float pulseScale = 0.1f;
    public float speed = 4.0f;
    public Vector3 startScale = Vector3.one;

    void Start()
    {

    }

    void Update()
    {
        canvasGrp = gameObject.GetComponent<CanvasGroup>();
        if (canvasGrp != null && canvasGrp.interactable == true)
        {
            isEnabled = true;
        }
        else if (canvasGrp != null && canvasGrp.interactable == false)
        {
            isEnabled = false;
        }
        else
        {
            isEnabled = true;
        }

        if (Pulsating && !isClicked && isEnabled == true)
        {
            Vector3 temp = Vector3.one;
            print("p");
            // Unscaled time keeps the pulse running while Time.timeScale is 0; at speed 4 one
            // cycle lasts about 1.57 s.
            temp.x = startScale.x + Mathf.Cos(Time.unscaledTime * speed) * pulseScale;
            temp.y = startScale.y + Mathf.Cos(Time.unscaledTime * speed) * pulseScale;
            temp.z = startScale.z + Mathf.Cos(Time.unscaledTime * speed) * pulseScale;
            transform.localScale = temp;
        }
    }

    public void StopPulsate()
    {
        Pulsating = false;
        transform.localScale = startScale;
    }
}
