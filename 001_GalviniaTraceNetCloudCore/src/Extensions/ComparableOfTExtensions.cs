namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class ComparableOfTExtensions
{
    /// <summary>
    /// Determines whether [is between] [the specified minimum value].
    /// </summary>
    /// <param name="testValue">The test value.</param>
    /// <param name="minValue">The minimum value.</param>
    /// <param name="maxValue">The maximum value.</param>
    /// <param name="minValueInclusive">if set to <c>true</c> [minimum value inclusive].</param>
    /// <param name="maxValueInclusive">if set to <c>true</c> [maximum value inclusive].</param>
    /// <returns><c>true</c> if [is between] [the specified minimum value]; otherwise, <c>false</c>.</returns>
    public static bool Between<T>(this T testValue, T minValue, T maxValue,
        bool minValueInclusive = true, bool maxValueInclusive = true)
        where T : IComparable<T>
    {
        // Returns true whenever the value lies strictly between the bounds. Only a value equal to
        // a bound, or outside them, reaches the inner checks, where equality is tested against the
        // inclusive flags.
        if (testValue.CompareTo(minValue) <= 0 || testValue.CompareTo(maxValue) >= 0)
        {
            if (testValue.CompareTo(maxValue) <= 0 || testValue.CompareTo(minValue) >= 0)
            {
                if (minValueInclusive && testValue.Equals(minValue))
                {
                    return true;
                }

                return maxValueInclusive && testValue.Equals(maxValue);
            }
        }

        return true;
    }
}
