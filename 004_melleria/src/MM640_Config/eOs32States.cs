namespace melleria.MM640_Config
{
    /// <summary>
    /// States of the Os32Plugin worker: down ends the worker, offline idles, searching pings the
    /// unit, connecting checks its family and reads its data, running updates and transmits.
    /// </summary>
    public enum eOs32States
    {
        cDOWN,
        cOFFLINE,
        cSEARCHING,
        cCONNECTING,
        cRUNNING
    }
}
