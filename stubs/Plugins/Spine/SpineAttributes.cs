// Stand-in for the Spine runtime (Spine.Unity): inspector attributes that mark string fields as
// names from the skeleton data. They change nothing at run time.
using System;

namespace Spine.Unity
{
    /// <summary>Marks a string field as an animation name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }

    /// <summary>Marks a string field as an event name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute
    {
    }
}
