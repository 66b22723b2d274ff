// Replacement for the scratch-card asset, written from this game's calls (not the asset's source).
// While the card is active and the pointer is held down over ImageCard, the cells of a coarse grid
// under the brush are erased; EraseProgress reports the erased share on each frame that the brush
// touches the card, and each time the share grows.
using UnityEngine;

public class ScratchCardManager : MonoBehaviour
{
    public GameObject ImageCard;
    public float BrushRadius = 0.5f;
    public int GridSize = 10;

    bool[] erased;

    /// <summary> Erased cells over all cells, 0 to 1. </summary>
    public float ErasedShare { get; private set; }

    /// <summary> True on a frame that the brush touches the active card. </summary>
    public bool Scratching { get; private set; }

    void Update()
    {
        Scratching = false;
        if (!Input.GetMouseButton(0) || ImageCard == null || !ImageCard.activeInHierarchy) return;
        erased ??= new bool[GridSize * GridSize];
        Vector3 brush = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        // The card's size in world units: its UI size at 100 pixels per unit.
        Vector2 size = ImageCard.GetComponent<RectTransform>().sizeDelta * 0.01f;
        Vector3 corner = ImageCard.transform.position - new Vector3(size.x / 2, size.y / 2, 0);
        int count = 0;
        for (int i = 0; i < erased.Length; i++)
        {
            var cell = new Vector2(corner.x + (i % GridSize + 0.5f) * size.x / GridSize, corner.y + (i / GridSize + 0.5f) * size.y / GridSize);
            bool underBrush = Vector2.Distance(cell, brush) <= BrushRadius;
            erased[i] |= underBrush;
            Scratching |= underBrush;
            if (erased[i]) count++;
        }
        ErasedShare = (float)count / erased.Length;
    }

    void OnDisable() => Scratching = false;
}

public class EraseProgress : MonoBehaviour
{
    public delegate void ProgressHandler(float progress);

    public ScratchCardManager Card;

    float reported;

    public event ProgressHandler OnProgress;

    void Update()
    {
        if (!Card.Scratching && Card.ErasedShare <= reported) return;
        reported = Card.ErasedShare;
        OnProgress?.Invoke(reported);
    }
}
