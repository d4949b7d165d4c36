namespace melleria.MM640_Config
{
    /// <summary>
    /// A comparison rule: Equals tells whether another value counts as equal to Source.
    /// </summary>
    public interface IIsEquality<T>
    {
        T Source { get; set; }

        bool Equals(T Other);
    }
}
