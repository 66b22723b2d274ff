using UnityEngine;
using UnityEngine.UI;

public class ObjManager : MonoBehaviour
{
    public GameObject obj, btn;

    public Image myImg;
    public Animator myAC;
    public ParticleSystem myParticle;
    public int myID, myGroup, rewardPrice;
    public Vector3 myStartPos;
    public bool isDragable;

    public GameObject[] myParts;
    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector value with the local position the object has at Start.
        myStartPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
