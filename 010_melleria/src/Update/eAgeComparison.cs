/*
 * Outcome of a release-date comparison; CompareTo returns these numeric values.
 */
namespace melleria.Update
{
    public enum eAgeComparison
    {
        IsOlder = -1,
        SameAge = 0,
        IsYounger = 1
    }

}
