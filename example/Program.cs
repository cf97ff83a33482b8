// The host's part, as the scene and the engine's player loop would play it: a Notifier shows one
// notification per argument ("Class:message", or a plain message for the Default class), then a
// voice frame goes to the players near the local one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DaikonForge.VoIP;
using UnityEngine;

const float deltaTime = 0.05f;
Screen.width = 1280;
Screen.height = 720;
Screen.dpi = 96;

GameObject host = new GameObject("Notifier");
host.AddComponent<AudioSource>();
Notifier notifier = host.AddComponent<Notifier>();
// As the scene's inspector sets them:
notifier.Default.skin = new GUISkin();
notifier.Info.achor = Achor.BottomRight;
notifier.Info.delivery = Delivery.Stack;
notifier.Info.fadeIn = notifier.Info.fadeOut = Fade.Fade;

Frames frames = new Frames(notifier);
int open = 0;
foreach (string arg in args) {
  int colon = arg.IndexOf(':');
  Notification n = colon < 0 ? notifier.Notify(arg) : notifier.Notify(arg.Substring(colon + 1), arg.Substring(0, colon));
  n.onClose = closed => open--;
  open++;
}

string shown = null;
for (int frame = 1; open > 0; frame++) {
  frames.Step(deltaTime);
  List<GUI.Drawn> boxes = GUI.drawn.Where(d => d.what == "Button").ToList();
  List<GUI.Drawn> labels = GUI.drawn.Where(d => d.what == "Label").ToList();
  string now = string.Join("", boxes.Select((b, i) => string.Format("  {0} alpha {1:0.00} \"{2}\"\n", b.rect, b.color.a, labels[i].text)));
  if (now != shown)
    Console.Write("t={0:0.00}s{1}\n{2}", frame * deltaTime, now.Length == 0 ? " nothing shown" : "", now);
  shown = now;
}

// Voice chat: three clients in one room. The local player's avatar (view 1) has a copy on each.
PhotonPlayer me = new PhotonPlayer(), near = new PhotonPlayer(), far = new PhotonPlayer();
PhotonVoiceChat Voice(PhotonPlayer client) {
  GameObject avatar = new GameObject("Voice");
  PhotonView view = avatar.AddComponent<PhotonView>();
  view.viewID = 1;
  view.owner = me;
  view.client = client;
  PhotonVoiceChat voice = avatar.AddComponent<PhotonVoiceChat>();
  typeof(PhotonVoiceChat).GetField("_photonView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(voice, view);
  return voice;
}
PhotonVoiceChat mine = Voice(me), atNear = Voice(near), atFar = Voice(far);

// The local client's world: the other players' avatars as its sector knows them.
Player Other(int viewID, PhotonPlayer owner, float x) {
  GameObject avatar = new GameObject("Player");
  avatar.transform.position = new Vector3(x, 0, 0);
  PhotonView view = avatar.AddComponent<PhotonView>();
  view.viewID = viewID;
  view.owner = owner;
  view.client = me;
  return avatar.AddComponent<Player>();
}
WorldController world = new GameObject("World").AddComponent<WorldController>();
world.Player = new GameObject("Me").AddComponent<Player>();
world.Player.SectorController = new GameObject("Sector").AddComponent<SectorController>();
world.Player.SectorController.Players.Add(Other(2, near, 10));
world.Player.SectorController.Players.Add(Other(3, far, 100));

mine.Speak(new VoicePacketWrapper(7, 16000, new byte[] { 1, 2, 3, 4 }));
foreach (var (who, voice) in new[] { ("player 10 units away", atNear), ("player 100 units away", atFar) }) {
  Console.WriteLine("{0} received {1}", who, voice.received.Count == 0 ? "nothing"
    : string.Join(", ", voice.received.Select(f => string.Format("frame {0} at {1} Hz: {2}", f.Index, f.Frequency, BitConverter.ToString(f.RawData)))));
}
