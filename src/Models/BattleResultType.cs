namespace Models
{
    /// <summary>
    /// 対局結果
    /// </summary>
    public enum BattleResultType
    {
        Win,
        Draw,
        Lose
    }
}
