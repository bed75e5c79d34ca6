namespace Models
{
    /// <summary>
    /// 定数
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// パターンの大きさ
        /// </summary>
        public class Patterns
        {
            public const int corner2x5R = 2;
            public const int corner2x5C = 5;
            public const int corner3x3 = 3;
        }

        /// <summary>
        /// 重みの基数 (マスの状態の数)
        /// </summary>
        public class Weight
        {
            public const int TriState = 3;
        }
    }
}
