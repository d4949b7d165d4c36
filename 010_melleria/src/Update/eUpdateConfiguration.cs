/*
 * Two update configuration kinds, numbered 0 and 1 by default.
 */
namespace melleria.Update
{
    public enum eUpdateConfiguration
    {
        eDocumentenUpdate,
        eSamplesUpdate
    }
}
