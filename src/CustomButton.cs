/*
 * Scales its UI object in a continuous pulse while it counts as enabled, and raises OnClick when
 * the object is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class CustomButton : MonoBehaviour, IPointerClickHandler {
    [Header("Button Click Event")]
    public UnityEvent OnClick;
    bool isClicked;
    bool isEnabled;
    CanvasGroup canvasGrp;

    public bool Pulsate = true;
    [Header("Fill if Pulsate Enabled, Default Speed: 4 , Scale: 1")]
    public float speed = 4;
    public Vector3 startScale = Vector3.one;
    float pulseScale = 0.1f;

    void Update() {
        canvasGrp = gameObject.GetComponent<CanvasGroup>();
        // isEnabled is false only when a CanvasGroup exists and is not interactable; with no
        // CanvasGroup the button counts as enabled.
        if (canvasGrp != null && canvasGrp.interactable == true) {
            isEnabled = true;
        } else if (canvasGrp != null && canvasGrp.interactable == false) {
            isEnabled = false;
        } else {
            isEnabled = true;
        }

        if (Pulsate && !isClicked && isEnabled) {
            Vector3 scaleTo = Vector3.one;
            // Each axis adds cos(unscaledTime*speed)*0.1, so at speed 4 the scale swings
            // startScale±0.1 about every 1.57 seconds, even while Time.timeScale is 0.
            scaleTo.x = startScale.x + (float)(Math.Cos(Time.unscaledTime * speed) * pulseScale);
            scaleTo.y = startScale.y + (float)(Math.Cos(Time.unscaledTime * speed) * pulseScale);
            scaleTo.z = startScale.z + (float)(Math.Cos(Time.unscaledTime * speed) * pulseScale);
            transform.localScale = scaleTo;
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Listeners added only at runtime are not counted, so OnClick fires only when at least one
        // listener is set in the Inspector.
        if (OnClick.GetPersistentEventCount() > 0) {
            OnClick.Invoke();
        }
    }
}
