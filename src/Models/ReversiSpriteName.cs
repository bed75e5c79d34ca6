/*
 * Holds the sprite name strings for white, black and empty board cells.
 */
namespace Models
{
    /// <summary>
    /// リバーシのSpriteの名前（List化するのに使いました・・。）
    /// </summary>
    public class ReversiSpriteName
	{
		public static string WhiteDisc = "WhiteDisc";
		public static string BlackDisc = "BlackDisc";
		public static string Empty = "Empty";
	}
}
