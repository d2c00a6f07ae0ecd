using UnityEngine;

/// <summary>
/// Derive from this to make visual editor helpers for selected objects.
///
/// An ObjectVisualization is attached to every object with an id that corresponds to that object's type. When the object is
/// selected, the visualizer will appear on the object.
///
/// Each page of data should have a dock for its data visualizers. On save, this data should be serialized in xml/json along
/// with the other data. As much as possible, all the visualizers should belong to the same dock so that when you're viewing
/// the DataEditor, its data visualizers are easy to access. There will obviously need to be pages of visualizers.
///
/// Modules / objects / components that want more specific editing capabilities can subclass ObjectVisualization and create their own
/// visual gui on the scene reflecting more complex data. Every ObjectVisualization should have public data that it reads and writes to,
/// and provides authoring tools based off of that data.
/// </summary>
public abstract class ObjectVisualization : MonoBehaviour { }
