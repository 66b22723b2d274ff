/*
 * Bobs the object along one axis in a sine wave centred on the position it had at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Floating : MonoBehaviour
{

    float posX;
    float posY;
    
    public float floatSpeed = 2;
    public float floatDistance = 0.5f;
    public bool isFloating = true;
    public bool Vertical = true;
    public bool Horizontal;

    void Start()
    {
        posX = gameObject.GetPosition().x;
        posY = gameObject.GetPosition().y;
    }

    void Update()
    {
        if (isFloating)
        {
            // Vertical wins when both flags are set. The other axes are re-read each frame, so
            // other movement on them is kept. With the defaults, the object swings 0.5 units
            // either side of posY, with a period of 2π/2 ≈ 3.14 seconds.
            if (Vertical)
                gameObject.SetPosition(gameObject.GetPosition().x, posY + floatDistance * Mathf.Sin(floatSpeed * Time.time), gameObject.GetPosition().z);
            else if (Horizontal)
                gameObject.SetPosition(posX + floatDistance * Mathf.Sin(floatSpeed * Time.time), gameObject.GetPosition().y, gameObject.GetPosition().z);
        }   
    }
}
