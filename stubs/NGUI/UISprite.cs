// Stand-in for NGUI's UISprite (NGUI is not here): holds its sprite's name and tint.
using UnityEngine;

/// <summary>
/// A sprite.
/// </summary>
public class UISprite : MonoBehaviour
{
    public string spriteName;
    public Color color = Color.white;
}
