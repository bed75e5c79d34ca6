/*
 * Defines a mutable row/column board coordinate. Because it is a class, copies of a reference
 * share one point, and Zero builds a new (0,0) on each read.
 */
namespace System.Numerics
{
    /// <summary>
    /// やっぱり盤の座標は（r,c）って表記したい
    /// </summary>
    public class LatticePoint
    {
        public int r, c;

        public LatticePoint(int r, int c)
        {
            this.r = r;
            this.c = c;
        }

        public static LatticePoint Zero
        {
            get
            {
                return new LatticePoint(0, 0);
            }
        }
    }
}
