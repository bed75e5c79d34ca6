using UnityEngine;

namespace Resizer
{
    public class Resizer : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // Runs once at start, so later resolution changes are not applied. The z scale is
            // zero.
            transform.localScale = new Vector3(Screen.width, Screen.height, 0);    // 全画面表示
        }
    }
}
