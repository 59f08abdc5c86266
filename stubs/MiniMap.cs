// Stand-in for the minimap asset (bl_MiniMap): the map keeps its target, an item keeps its graphics.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject target;
    public void SetTarget(GameObject t) => target = t;
}

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject GraphicPrefab;
    public Sprite Icon;
}
