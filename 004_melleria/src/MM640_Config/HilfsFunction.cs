namespace melleria.MM640_Config
{
    /// <summary>
    /// Helpers for showing condition words.
    /// </summary>
    public class HilfsFunction
    {
        /// <summary>
        /// The word as 8 hex digits, e.g. 0x0000A001.
        /// </summary>
        public string UInt_to_HexString(uint Value)
        {
            return "0x" + Value.ToString("X8");
        }
    }
}
