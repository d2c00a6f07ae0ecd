/*
 * Keeps parallax groups in layout order and rotates the first to the end, the step ParallaxHelper
 * takes after moving that group past the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxQueue
{
    private List<ParallaxGroup> parallaxGroups = new List<ParallaxGroup>();

    public List<ParallaxGroup> ParallaxGroups { get { return parallaxGroups; } }

    /// <summary>
    /// Needs at least one group; with exactly one the order is unchanged.
    /// </summary>
    public void PutFirstToLast()
    {
        ParallaxGroup firstGroup = parallaxGroups[0];

        parallaxGroups.RemoveAt(0);
        parallaxGroups.Add(firstGroup);
    }
}
