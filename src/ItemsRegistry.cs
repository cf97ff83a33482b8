using UnityEngine;

/// <summary>
/// The registry of the game's items, a scene object.
/// </summary>
public class ItemsRegistry : MonoBehaviour { }
