using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A sector of the world, and the other players in it as this client knows them.
/// </summary>
public class SectorController : MonoBehaviour {
  public List<Player> Players = new List<Player>();

  /// <summary>
  /// The owners of the players within distance of position, or null where there is none.
  /// </summary>
  public PhotonPlayer[] GetNearPhotonPlayers(Vector3 position, float distance) {
    PhotonPlayer[] near = Players
      .Where(p => Vector3.Distance(p.transform.position, position) <= distance)
      .Select(p => p.GetComponent<PhotonView>().owner)
      .ToArray();
    return near.Length > 0 ? near : null;
  }
}
