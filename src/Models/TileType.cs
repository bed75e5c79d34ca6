namespace Models
{
    /// <summary>
    /// マスの状態。値は棋譜とパターンの3進数の桁 ('0', '1', '2') にそのまま使われる
    /// </summary>
    public enum TileType
    {
        Empty = 0,
        Black = 1,
        White = 2
    }
}
