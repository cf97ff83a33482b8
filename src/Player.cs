using UnityEngine;

/// <summary>
/// A player's avatar, and the sector of the world that it is in.
/// </summary>
public class Player : MonoBehaviour {
  public SectorController SectorController;
}
