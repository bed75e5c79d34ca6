// Stand-in for NGUI's UILabel (NGUI is not here): holds the text it shows.
using UnityEngine;

/// <summary>
/// A text label.
/// </summary>
public class UILabel : MonoBehaviour
{
    public string text = "";
}
