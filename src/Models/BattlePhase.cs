/*
 * Three game stages in order; with no explicit values they are 0, 1 and 2.
 */
namespace Models
{
    /// <summary>
    /// 対局の局面（序盤、中盤、終盤）
    /// </summary>
    public enum BattlePhase
    {
        Opening,
        MiddleGame,
        EndGame
    }
}
