using UnityEngine;

/// <summary>
/// Dresses the zombies of a scene.
/// </summary>
public class ZombiesCustomizer : MonoBehaviour { }
