namespace Models
{
    /// <summary>
    /// 思考アルゴリズムの種類
    /// </summary>
    public enum ThinkType
    {
        RandomThink,
        NegaMaxThink
    }
}
