namespace melleria.PlugIn
{
    /// <summary>
    /// This interface can be used to create a safety unit for OS60 plugin modules.
    /// </summary>
    public interface ISafetyUnit
    {
        /// <summary>
        /// Safety unit flag.
        /// </summary>
        bool IsSafetyUnit {get;}

        /// <summary>
        /// Gives State if the IOsPluginChild Implementation should report a message like: mSafteyUnitInformationMessage.
        /// </summary>
        bool GiveSafetyUnitInformation {get;}

        /// <summary>
        /// The message for the SaftyUnit Information.
        /// </summary>
        object SafetyUnitInformationMessage { get;}

        /// <summary>
        /// Call the Safety unit to mark the work information.
        /// </summary>
        /// <param name="UnitSafetyInformation">The report object to understand the IOsPluginChild Implementation.</param>
        void UpdateUnitSafetyInformation(object UnitSafetyInformation);

        /// <summary>
        /// Set the safety unit flag.
        /// </summary>
        /// <param name="IsSafetyUnit">True to set, otherwise false.</param>
        void SetToSafetyUnit(bool IsSafetyUnit);
    }
}
