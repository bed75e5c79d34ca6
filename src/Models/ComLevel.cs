namespace Models
{
    /// <summary>
    /// コンピュータのレベル
    /// </summary>
    public enum ComLevel
    {
        Level1,
        Level2,
        Level3
    }
}
