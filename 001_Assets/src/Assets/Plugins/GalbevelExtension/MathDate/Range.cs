/*
 * Holds an interval as two public fields, stored as given without comparing them. The non-generic
 * Range is Range<object>, so its bounds are held as objects.
 */
using System;
using Assets.Plugins.GalbevelExtension.MathDate;

namespace Assets.Plugins.GalbevelExtension.MathDate
{
    public class Range:Range<object>
    {
        public Range(object min, object max):base(min,max)
        {
            
        }
    }

    /// <summary>
    /// A closed interval from Min to Max.
    /// </summary>
    public class Range<T>
    {
        public T Min;
        public T Max;

        public Range(T min, T max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
