using UnityEngine;

/// <summary>
/// The world of the local client; I is the one that woke last.
/// </summary>
public class WorldController : MonoBehaviour {
  public static WorldController I;
  public Player Player;

  void Awake() {
    I = this;
  }
}
