namespace melleria
{
    /// <summary>
    /// Event arguments carrying whether something is active, e.g. whether the connected unit is a
    /// safety unit (Os32Interface.SafetyUnitChanged).
    /// </summary>
    public class IsActiveEventArgs : ValueEventArgs<bool>
    {
        /// <summary>
        /// Constructs the event arguments with the active flag.
        /// </summary>
        /// <param name="Value">true if active.</param>
        public IsActiveEventArgs(bool Value) : base(Value)
        {
        }
    }
}
