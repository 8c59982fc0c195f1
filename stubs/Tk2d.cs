// Stand-in for 2D Toolkit's tk2dSprite: a sprite's colour only; nothing is drawn (the MeshRenderer comes along, as in 2D Toolkit).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
}
