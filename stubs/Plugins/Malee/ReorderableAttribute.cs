// Stand-in for the Malee reorderable-list plug-in (Malee): the inspector attribute that draws a
// ReorderableArray field as a reorderable list. It changes nothing at run time.
using System;

namespace Malee
{
    /// <summary>Draws the marked ReorderableArray field as a reorderable list in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
    }
}
