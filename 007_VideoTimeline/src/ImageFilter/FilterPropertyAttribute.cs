/*
 * Declares a marker attribute for properties that carries no data of its own.
 */
using System;

namespace VideoTimeline.ImageFilter
{
    [AttributeUsage(AttributeTargets.Property)]
    
    public class FilterPropertyAttribute : Attribute
    {
        public FilterPropertyAttribute()
        { 
        }
    }
}
