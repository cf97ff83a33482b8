using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Each enum starts with Inherit (0): an unset field takes its parent's value.
public enum Achor { Inherit, TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
public enum Delivery { Inherit, Queue, Roll, Push, Stack, Fill }
public enum Move { Inherit, NoMove, Up, Down, Left, Right }
public enum Fade { Inherit, Fade, NoFade }
public enum Pack { Inherit, None, Vert, Horiz, HorizVert }
/// <summary>The GUISkin style that the box is drawn with.</summary>
public enum Style { Inherit, Box, Button, Label }

public delegate void OnNotification(Notification n);

/// <summary>
/// A notification's settings. Each Get… returns this class's own value where it is set, and the
/// parent's otherwise, so that overrides inherit from the named class and that from Default.
/// Numbers are strings, so that a size can be "small,large" (see Metrics.Lerp).
/// </summary>
[System.Serializable]
public class NotificationClass {
  public Style style;
  public Achor achor;
  public Move moveIn, moveOut;
  public Fade fadeIn, fadeOut;
  public Delivery delivery;
  public Pack pack;
  public Color color;
  public GUISkin skin;
  public Texture icon;
  public AudioClip sound;
  public string waitForRoom, hold;
  public string fontSize, transitionTime, displayTime, iconSize, padding;
  public string maxWidth, maxHeight, yPos, xPos, guiDepth;

  private NotificationClass parent;

  public void setParent(NotificationClass parent) {
    this.parent = parent;
  }

  private T Get<T>(Func<NotificationClass, T> field) {
    T own = field(this);
    bool unset = own is string s ? s.Length == 0 : EqualityComparer<T>.Default.Equals(own, default(T));
    return unset && parent != null ? parent.Get(field) : own;
  }

  private static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
  private static bool Bool(string s) { return string.Equals(s, "true", StringComparison.OrdinalIgnoreCase); }

  public Style GetStyle() { return Get(c => c.style); }
  public Achor GetAchor() { return Get(c => c.achor); }
  public Move GetMoveIn() { return Get(c => c.moveIn); }
  public Move GetMoveOut() { return Get(c => c.moveOut); }
  public Fade GetFadeIn() { return Get(c => c.fadeIn); }
  public Fade GetFadeOut() { return Get(c => c.fadeOut); }
  public Delivery GetDelivery() { return Get(c => c.delivery); }
  public Pack GetPack() { return Get(c => c.pack); }
  public Color GetColor() { return Get(c => c.color); }
  public GUISkin GetGUISkin() { return Get(c => c.skin); }
  public Texture GetIcon() { return Get(c => c.icon); }
  public AudioClip GetSound() { return Get(c => c.sound); }
  public bool GetWaitForRoom() { return Bool(Get(c => c.waitForRoom)); }
  public bool GetHold() { return Bool(Get(c => c.hold)); }
  public int GetGuiDepth() { return int.Parse(Get(c => c.guiDepth), CultureInfo.InvariantCulture); }
  public float GetTransitionTime() { return Float(Get(c => c.transitionTime)); }
  public float GetDisplayTime() { return Float(Get(c => c.displayTime)); }
  public float GetXPos() { return Float(Get(c => c.xPos)); }
  public float GetYPos() { return Float(Get(c => c.yPos)); }
  public string GetPadding() { return Get(c => c.padding); }
  public string GetIconSize() { return Get(c => c.iconSize); }
  public string GetFontSize() { return Get(c => c.fontSize); }
  public string GetWidth() { return Get(c => c.maxWidth); }
  public string GetHeight() { return Get(c => c.maxHeight); }
}
