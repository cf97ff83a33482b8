/*
 * Checks that voice frames spoken through the local player's view reach only the clients whose
 * avatars the local sector lists as nearby. The constructor gives the world a local player and a
 * sector. Voice builds one copy of view 1 for each client, and Other places a remote avatar on the
 * x axis, so a test must create the copies and avatars before speaking.
 */
using System.Reflection;
using DaikonForge.VoIP;
using UnityEngine;
using Xunit;

public class VoiceChatTests {
  readonly PhotonPlayer me = new PhotonPlayer(), near = new PhotonPlayer(), far = new PhotonPlayer();
  readonly SectorController sector;

  public VoiceChatTests() {
    WorldController world = new GameObject("World").AddComponent<WorldController>();
    world.Player = new GameObject("Me").AddComponent<Player>();
    world.Player.SectorController = sector = new GameObject("Sector").AddComponent<SectorController>();
  }

  // A copy of the local player's voice (view 1) in client's client.
  PhotonVoiceChat Voice(PhotonPlayer client, PhotonPlayer owner = null) {
    GameObject avatar = new GameObject("Voice");
    PhotonView view = avatar.AddComponent<PhotonView>();
    view.viewID = 1;
    view.owner = owner ?? me;
    view.client = client;
    PhotonVoiceChat voice = avatar.AddComponent<PhotonVoiceChat>();
    // Sets the private field by reflection so the component uses the view built here, with its
    // owner and client.
    typeof(PhotonVoiceChat).GetField("_photonView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(voice, view);
    return voice;
  }

  // Another player's avatar, as the local client's sector knows it.
  void Other(PhotonPlayer owner, float x) {
    GameObject avatar = new GameObject("Player");
    avatar.transform.position = new Vector3(x, 0, 0);
    PhotonView view = avatar.AddComponent<PhotonView>();
    view.owner = owner;
    view.client = me;
    sector.Players.Add(avatar.AddComponent<Player>());
  }

  [Fact]
  public void AFrameReachesOnlyThePlayersNearby() {
    PhotonVoiceChat mine = Voice(me), atNear = Voice(near), atFar = Voice(far);
    // The local player stays at the origin, so an avatar at 39 counts as near and one at 41 does
    // not.
    Other(near, 39);
    Other(far, 41);
    mine.Speak(new VoicePacketWrapper(7, 16000, new byte[] { 1, 2, 3 }));
    VoicePacketWrapper heard = Assert.Single(atNear.received);
    Assert.Equal((7, 16000), (heard.Index, heard.Frequency));
    Assert.Equal(new byte[] { 1, 2, 3 }, heard.RawData);
    Assert.Empty(atFar.received);
    Assert.Empty(mine.received);
  }

  [Fact]
  public void NothingIsSentWithNobodyNearOrFromAnotherPlayersView() {
    PhotonVoiceChat atNear = Voice(near);
    // This frame is spoken before any avatar is added, so the sector holds nobody near.
    Voice(me).Speak(new VoicePacketWrapper(1, 16000, new byte[1]));
    Other(near, 10);
    Voice(me, near).Speak(new VoicePacketWrapper(2, 16000, new byte[1])); // isMine is false
    Assert.Empty(atNear.received);
  }
}
