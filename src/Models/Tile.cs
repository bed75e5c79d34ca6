/*
 * Unity component holding a board cell's row, column and a current-point flag that starts false.
 */
using UnityEngine;

namespace Models
{
    /// <summary>
    /// 盤の情報
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public int row;
        public int col;
        public bool IsCurrentPoint
        {
            get;
            set;
        }
        public Tile()
        {
            IsCurrentPoint = false;
        }
    }
}
