/*
 * Queues text notifications per screen anchor, decides when each may appear, slides them between
 * computed positions and draws them with Unity's immediate-mode GUI. Notify only records a
 * message; the next Update resolves its class, appends it to the queue of the region for that
 * class's anchor, and admits it to the region's visible list when HasRoomFor reports room under
 * its delivery mode. Every Update also advances display time, drops expired entries, and calls
 * AssignLocation on each visible notification in list order, so each one stacks behind the one
 * before it. OnGUI then draws a background button, text and icon, fading alpha by elapsed time.
 * Regions exist only after Start fills the region table, which prepareNotification reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Notifications for one anchor: queue holds those waiting for room, visible holds those on screen
/// in stacking order, nearest the anchor first.
/// </summary>
public class NotifRegion {
  public Achor achor;
  public LinkedList<Notification> queue = new LinkedList<Notification>();
  public LinkedList<Notification> visible = new LinkedList<Notification>();
	public float pos = 0;

  /// <summary>
  /// Computes the base slot from the class anchor and x/y settings, shifts it by dist along the
  /// stacking axis, sets that (or an off-screen exit point) as the GoTo target, and interpolates
  /// the current position by elapsed time. If the skin is missing, nothing is updated.
  /// </summary>
  public void AssignLocation(Notification n, Metrics m) {
    NotificationClass n_class = n.clazz;
    GUISkin skin = n_class.GetGUISkin();
    if (skin == null) {
      Debug.LogError("No Skin in Notification Class");
      return;
    }

    GUIStyle s = skin.GetStyle("label");

    float tt = n_class.GetTransitionTime();
    bool out_transit = n.OutTransit();
    bool move_in = !n.initiated;
    // This local shadows the region's field; placement follows the notification's own class
    // anchor.
    Achor achor = n.clazz.GetAchor();

    // Dimensions must be current before any position math, since window width and height feed
    // every formula below.
    n.CalculateDims(m, s);

    float ex = n_class.GetXPos();
    float ey = n_class.GetYPos();

    // Setup initial x
    if (achor == Achor.Left || achor == Achor.TopLeft || achor == Achor.BottomLeft) {
      // Percent of screen width from the left edge; with xPos 5 on a 1000 px screen, ix is 50.
      // Right anchors mirror this: 1000 - 50 - a 200 px window gives 750.
      n.ix = ex * m.screen_width_px / 100f;
    }
    if (achor == Achor.Right || achor == Achor.TopRight || achor == Achor.BottomRight) {
      n.ix = m.screen_width_px - ex * m.screen_width_px / 100f - n.window_width_px;
    }
    if (achor == Achor.Top || achor == Achor.Bottom || achor == Achor.Center) {
	    // Centered columns use xPos as an offset converted by m.toPx, not as a percentage.
	    n.ix = ((m.screen_width_px - n.window_width_px) / 2f + m.toPx(ex));
    }

    // Setup initial y
    if (achor == Achor.Top || achor == Achor.TopLeft || achor == Achor.TopRight) {
      n.iy = ey * m.screen_height_px / 100f;
    }
    if (achor == Achor.Bottom || achor == Achor.BottomLeft || achor == Achor.BottomRight) {
      n.iy = m.screen_height_px - ey * m.screen_height_px / 100f - n.window_height_px;
    }
    if (achor == Achor.Left || achor == Achor.Right || achor == Achor.Center) {
      n.iy = (m.screen_height_px - n.window_height_px) / 2f + m.toPx(ey);
    }

    // Deliver Notification
    Delivery d = n.clazz.GetDelivery();
	  // The position to put a Queue notification into
	  float iqx = 0;
	  float iqy = 0;

	  // Queue delivery shows one at a time, so no stacking offset is needed.
	  if(d == Delivery.Queue){
		  iqx = n.ix;
		  iqy = n.iy;
		  n.dist = 0; // delivery is queue, therefore add 0
	  }

		// A leaving notification keeps its last dist, so it exits from where it stood instead of
		// jumping.
		if(!out_transit){
			if(d == Delivery.Roll) {

				// Unlike Push and Stack, a Roll predecessor that is missing or leaving leaves dist
				// unchanged rather than resetting it.
				if(visible.Count == 0) {
					n.dist = 0;
				} else {
					// A visible notification stacks after its list predecessor; one still being
					// tested from the queue is treated as following the last visible one.
					LinkedListNode<Notification> curr = visible.Find(n);
					Notification p = null;

					// If this notification is in the visible list
					if(curr != null) {
						p = curr.Previous != null ? curr.Previous.Value : null;
					} else {
						p = visible.Last != null ? visible.Last.Value : null;
					}

					// The predecessor's dist plus its extent; a predecessor at dist 0 with a 60 px
					// height gives 60.
					if(p != null && !p.OutTransit())
						n.dist = p.DistToNext();

					iqx = n.ix;
					iqy = n.iy;
				}
			}

			if (d == Delivery.Push || d == Delivery.Stack) {
				LinkedListNode<Notification> curr = visible.Find(n);
				Notification p = null;

				// If this notification is in the visible list
				if(curr != null) {
					p = curr.Previous != null ? curr.Previous.Value : null;
				} else {
					p = visible.Last != null ? visible.Last.Value : null;
				}

				// We want to add it onto the end of the list that we know is already set up
				if(p != null && !p.OutTransit()) {
					n.dist = p.DistToNext();
				} else {
					// We're the first in the list
					n.dist = 0;
				}

				iqx = n.ix;
				iqy = n.iy;
			}

			// Push old out of the way
			if (d == Delivery.Fill) {
				LinkedListNode<Notification> curr = visible.Find(n);
				Notification p = null;

				// If this notification is in the visible list
				if(curr != null) {
					p = curr.Previous != null ? curr.Previous.Value : null;
				} else {
					p = visible.Last != null ? visible.Last.Value : null;
				}

				if(p != null && !p.OutTransit()) {
					// Find new y
					if(achor == Achor.Bottom || achor == Achor.BottomLeft || achor == Achor.BottomRight) {
						// Bottom stacks grow upward: base iy 900, predecessor top 840, height 60
						// gives 900 - 840 + 60 = 120, putting this window's top at 780.
						n.dist = Mathf.Max(n.dist, n.iy - p.ey + n.window_height_px);
					}
					if(achor == Achor.TopLeft || achor == Achor.Top || achor == Achor.TopRight || achor == Achor.Center) {
						// Top and center stacks grow downward: base iy 50, predecessor at 50 with
						// height 60 gives dist 60.
						n.dist = Mathf.Max(n.dist, p.ey - n.iy + p.window_height_px);
					}

					// Find new x
					if(achor == Achor.Left) {
						n.dist = Mathf.Max(n.dist, p.ex - n.ix + p.window_width_px);
					}
					if(achor == Achor.Right) {
						n.dist = Mathf.Max(n.dist, n.ix - p.ex + n.window_width_px);
					}

				}
			}
		}
	  // The slot always restarts from the base position; the offset is applied once below
	  // according to anchor direction.
	  iqx = n.ix;
	  iqy = n.iy;

    // Bottom anchors subtract (stack up), top and center add (stack down), Left adds and Right
    // subtracts along x.
    if (achor == Achor.Bottom || achor == Achor.BottomLeft|| achor == Achor.BottomRight) {
      iqy -= n.dist;
    }
    if (achor == Achor.TopLeft || achor == Achor.Top || achor == Achor.TopRight || achor == Achor.Center) {
      iqy += n.dist;
    }
    if (achor == Achor.Left) {
      iqx += n.dist;
    }
    if (achor == Achor.Right) {
      iqx -= n.dist;
    }


    // Correct for move in
    if (move_in) {
      Move m_in = n_class.GetMoveIn();
      Fade f_in = n_class.GetFadeIn();
      float mult = 0.2f;

      float mix = 0f;
      float miy = 0f;

      if (m_in == Move.NoMove || m_in == Move.Down || m_in == Move.Up) {
        mix = iqx;
      }
      if (m_in == Move.Left) {
		    mix = f_in == Fade.Fade ? iqx + n.window_width_px * mult: m.screen_width_px;
      }
      if (m_in == Move.Right) {
        mix = f_in == Fade.Fade ? iqx - n.window_width_px * mult : -n.window_width_px;
      }
      if (m_in == Move.NoMove || m_in== Move.Left || m_in == Move.Right) {
        miy = iqy;
      }
      if (m_in == Move.Up) {
        miy = f_in == Fade.Fade ? iqy + n.window_height_px * mult : m.screen_height_px;
      }
      if (m_in == Move.Down) {
        miy = f_in == Fade.Fade ? iqy - n.window_height_px * mult : -n.window_height_px;
      }

      n._x = n.sx = mix;
      n._y = n.sy = miy;
      n.initiated = true;
    }

    // After its display time the target becomes an exit point in the move-out direction: fully
    // off-screen without fade, 20% of the window size away with fade.
    if (out_transit) {
      Move m_out = n_class.GetMoveOut();
      Fade f_out = n_class.GetFadeOut();
      float mult = 0.2f;

      float mox = 0f;
      float moy = 0f;

      if (m_out == Move.NoMove || m_out == Move.Down || m_out == Move.Up) {
        mox = iqx;
      }
      if (m_out == Move.Left)
        mox = f_out == Fade.Fade ? iqx - n.window_width_px * mult : -n.window_width_px;
      if (m_out == Move.Right)
        mox = f_out == Fade.Fade ? iqx + n.window_width_px * mult : m.screen_width_px;
      if (m_out == Move.NoMove || m_out == Move.Left || m_out == Move.Right)
        moy = iqy;
      if (m_out == Move.Up)
        moy = f_out == Fade.Fade ? iqy - n.window_height_px * mult : -n.window_height_px;
      if (m_out == Move.Down)
        moy = f_out == Fade.Fade ? iqy + n.window_height_px * mult : m.screen_height_px;

      n.GoTo(mox, moy);
    }
    if (!out_transit) {
	    n.GoTo(iqx, iqy);
    }

    // Check if the notification is in transit or not
    n.inTransit = n._x != n.ex || n._y != n.ey;
    if (n.inTransit) {
      float i = Mathf.InverseLerp(n._startTime, n._startTime + tt, n._time);
      if (i >= 1f) {
        n._x = n.ex;
        n._y = n.ey;
      } else {
        n._x = Mathf.Lerp(n.sx, n.ex, i);
        n._y = Mathf.Lerp(n.sy, n.ey, i);
      }
    }
  }

  /// <summary>
  /// Returns a HasRoomForMask bit set for placing n in this region. Queue mode only checks for an
  /// empty screen; an empty region reports both bits. Otherwise n is trial-placed with
  /// AssignLocation to get its size and base slot, then tested per delivery mode. Only dist and
  /// initiated are restored afterwards.
  /// </summary>
  public int HasRoomFor(Notification n, Metrics m,out LinkedListNode<Notification> addAfter) {
    Delivery d = n.clazz.GetDelivery();
    addAfter = null; // only used for filling in, but needs to be present for all cases

	  if(d == Delivery.Queue) {
		  if(visible.Count > 0)
			  return 0;
	    else
		    return HasRoomForMask.HasSpace; // Ready for delivery, will theoretically go onto the screen at any time
	  }

    if (visible.Count == 0) {
      return HasRoomForMask.HasSpace | HasRoomForMask.HasAdjacent;
    }

    float cdist = n.dist;
    bool cinit = n.initiated;

    AssignLocation(n, m);

    int rv = 0; // This will be a mask, where:
		// 1 = there will be space for the notification on screen
		// 2 = a position exists where it will be adjacent (up against) another notification

    if (d == Delivery.Push || d == Delivery.Stack) {
      // Push and Stack need the summed extents of every visible notification plus the new one to
      // fit the room measured from the first visible one's class; three 60 px windows plus a new
      // 60 px one need 240 px.
      float width_needed = n.DistWidth();
      foreach (Notification v in visible)
        width_needed += v.DistWidth();
      Notification first = visible.First.Value;
      float screen_room = ScreenRoom(first, m);
      if (width_needed <= screen_room) 
        rv |= HasRoomForMask.HasSpace | HasRoomForMask.HasAdjacent;
    }

    // Roll checks only that the new extent fits after the last visible notification's end; it
    // never reports HasAdjacent.
    if (d == Delivery.Roll) {
      Notification lastVisible = visible.Last.Value;
      float screen_room_roll = ScreenRoom(lastVisible, m);
      if (lastVisible.dist + lastVisible.DistWidth() + n.DistWidth() <= screen_room_roll)
        rv |= HasRoomForMask.HasSpace;
    }

    // Fill looks for the first gap: before the first visible one (addAfter stays null, so Update
    // prepends), between neighbours, or after the last, each slot also checked against the screen
    // edge. Fill never sets HasSpace here.
    if (d == Delivery.Fill) {
      // Check all combinations of things to see if they fit
      LinkedListNode<Notification> curr = visible.First;
      // With dist zero, DistToNext is just the candidate's own extent.
      n.dist = 0; // Delivery.Fill sets this...
      // Special condition for if there is room before the first visible
      if (curr.Value.dist >= n.DistToNext()) {
        rv |= HasRoomForMask.HasAdjacent;
      } else { // We aren't adjacent to the first visible, so check for gaps
        while (curr != null) {
          LinkedListNode<Notification> next = curr.Next;
          if (next == null) {
            if(FitsScreen(n, m, curr.Value.DistToNext())) {
              // We're the last notification in the sequence
              // Dist is already set appropriately
              addAfter = curr; // This goes at the end
              rv |= HasRoomForMask.HasAdjacent;
              break;
            }
          } else {
            // Space between the end of curr and the start of next along the stacking axis.
            float gap = curr.Value.GapTo(next.Value);
            if (gap >= n.DistWidth() && FitsScreen(n, m, curr.Value.DistToNext())) {
              addAfter = curr;
              rv |= HasRoomForMask.HasAdjacent;
              break;
            }
          }

          curr = next;
        }
      }
    }

    n.dist = cdist;
    n.initiated = cinit;

    return rv;
  }

  /// <summary>
  /// Room along the stacking axis from the anchor offset to the far edge, e.g. 1000 px height with
  /// yPos 5 gives 950; centered stacks get half of that plus one window height. Any anchor not
  /// listed gives 0, so nothing stacks.
  /// </summary>
  private static float ScreenRoom(Notification n, Metrics m) {
    NotificationClass c = n.clazz;
    Achor achor = c.GetAchor();
	  if (achor == Achor.Bottom || achor == Achor.BottomLeft || achor == Achor.BottomRight) {
       return m.screen_height_px * (1f - c.GetYPos() / 100f);
     } else if (achor == Achor.Top || achor == Achor.TopLeft || achor == Achor.TopRight) {
       return m.screen_height_px * (1f - c.GetYPos() / 100f);
     } else if(achor == Achor.Center) {
       return (m.screen_height_px * (1f - c.GetYPos() / 100f) + n.window_height_px) / 2f;
     } else if(achor == Achor.Left) {
       return m.screen_width_px * (1f - c.GetXPos() / 100f);
     } else if(achor == Achor.Right) {
       return m.screen_width_px * (1f - c.GetXPos() / 100f);
     } else {
       return 0;
     }
  }

  /// <summary>
  /// Tests whether the slot dist beyond n's base position stays on screen along the stacking axis;
  /// a bottom stack with iy 900 and dist 840 still fits since 60 &gt;= 0.
  /// </summary>
  private static bool FitsScreen(Notification n, Metrics m, float dist) {
    Achor achor = n.clazz.GetAchor();
    if (achor == Achor.Bottom || achor == Achor.BottomLeft || achor == Achor.BottomRight) {
      if (n.iy - dist >= 0f) return true;
    }
    if (achor == Achor.TopLeft || achor == Achor.Top || achor == Achor.TopRight || achor == Achor.Center) {
      if (n.iy + dist + n.window_height_px <= m.screen_height_px) return true;
    }
    if (achor == Achor.Left) {
      if (n.ix + dist + n.window_width_px <= m.screen_width_px) return true;
    }
    if (achor == Achor.Right) {
      if (n.ix - dist >= 0f) return true;
    }
    return false;
  }
}

/// <summary>
/// Bit flags returned by HasRoomFor, combined with | and tested with HasMask.
/// </summary>
public struct HasRoomForMask {
  public const int HasSpace = (1 << 0);
  public const int HasAdjacent = (1 << 1);
}

/// <summary>
/// One message with its resolved class, cached pixel and centimetre layout, and animation state;
/// positions are screen pixels.
/// </summary>
public class Notification {
  public string message;
  public ParsedRichText parsedMessage;
  public string classId;
  public NotificationClass clazz;
  public OnNotification onClick = null;
  public OnNotification onClose = null;

	// Transit start x
	public float sx;
	// Transit start y
	public float sy;
	// Transit end x
	public float ex;
	// Transit end y
	public float ey;
	// initial position x
	public float ix;
	// initial position y
	public float iy;
	// Whether or not the notification has been placed in the hidden zone
	public bool initiated = false;
	// current position x
  public float _x = -1;
	// current position y
  public float _y = -1;
	// Whether or not the notification is between the target and destination
	public bool inTransit = true;
	// How far along the notification is in time
	public float _startTime = 0;
  /// <summary>
  /// Seconds accumulated while visible and not held; compared against transition and display times
  /// for fading, exiting and removal.
  /// </summary>
  public float _time = 0;
	// Transit distance
	public float dist = 0;

  public float padding_cm;
  public float padding_px;
  public bool hasIcon;
	public float icon_dim_cm;
	public float icon_dim_px;
  public float icon_wid_px_w_pad;
  public float fontWidth_in_mm;
	public float fontSize;

  public float window_width_max_cm;
  public float window_height_max_cm;
  public float window_width_max_px;
  public float window_height_max_px;
  public float content_width_px_max;
  public float content_height_px_max;
  public float window_width_cm;
  public float window_width_px;
  public float window_height_cm;
  public float window_height_px;
  public float content_width_px;
  public float content_height_px;
	public float text_width_max_px;
  public float text_width_px;
  public float text_height_px;
  public float text_width_px_min;
  public float text_width_px_max;

	public Notification(string msg) {
		message = msg;
		parsedMessage = new ParsedRichText(message);
	}

  /// <summary>
  /// float.MaxValue passes every time threshold, so the next Update removes it and OutTransit is
  /// true meanwhile.
  /// </summary>
  public void Kill() {
    _time = float.MaxValue;
  }
  /// <summary>
  /// Jumps time to the removal threshold (display plus two transitions) unless already past it, so
  /// the next Update that adds time removes it. Before a class is assigned it behaves like Kill.
  /// </summary>
  public void Close() {
    _time = clazz != null ? Mathf.Max(_time, clazz.GetDisplayTime() + clazz.GetTransitionTime() * 2) : float.MaxValue;
  }

  /// <summary>
  /// Bounds of the target rectangle, not the current animated position.
  /// </summary>
  public float X1 { get { return ex; } }
  public float X2 { get { return ex + window_width_px; } }
  public float Y1 { get { return ey; } }
  public float Y2 { get { return ey + window_height_px; } }

	/// <summary>
	/// Converts class sizes through Metrics into centimetres and pixels, sets the label font size
	/// temporarily to measure text, and sizes window, content and text areas by Pack mode: None
	/// uses the maximum box; Vert keeps maximum width and fits height to text; Horiz keeps maximum
	/// height and shrinks width to the text's widest line; HorizVert shrinks width first, then fits
	/// height at that width, capped at the maximum.
	/// </summary>
	public void CalculateDims(Metrics m, GUIStyle labelStyle ) {
    int fontSize_ = labelStyle.fontSize; // Store the label's fontsize so we don't screw it up!

    padding_cm = m.Lerp(clazz.GetPadding());
    padding_px = m.toPx(padding_cm);
    hasIcon = clazz.GetIcon() != null;
    icon_dim_cm = hasIcon ? m.Lerp(clazz.GetIconSize()) : 0f;
    icon_dim_px = m.toPx(icon_dim_cm);
    // Width taken by the icon plus one padding gap, or 0 with no icon, so text offsets need no
    // branch.
    icon_wid_px_w_pad = hasIcon ? padding_px + icon_dim_px : 0f;
    fontWidth_in_mm = m.Lerp(clazz.GetFontSize());
    fontSize = fontWidth_in_mm * m.dpcm * 0.013f;
    labelStyle.fontSize = (int)(fontSize);

    window_width_max_cm = m.LerpWidthBounded(clazz.GetWidth());
    window_height_max_cm = m.LerpHeightBounded(clazz.GetHeight());
    window_width_max_px = m.toPx(window_width_max_cm);
    window_height_max_px = m.toPx(window_height_max_cm);
    content_width_px_max = window_width_max_px - padding_px*2;
    content_height_px_max = window_height_max_px - padding_px*2;
		text_width_max_px = content_width_px_max - icon_wid_px_w_pad;

    // Scale appropriately, to prevent scaling the font at all during CalcSize
    float unityfontsize = fontSize / 100f;
    // Measured with the same font scale OnGUI passes when drawing, with 1 where OnGUI passes the
    // fade alpha.
    string s = parsedMessage.Adjust(1f, unityfontsize);
    GUIContent g = new GUIContent(s);
    switch (clazz.GetPack()) {
    case Pack.None:
      window_width_cm = window_width_max_cm;
      window_width_px = window_width_max_px;
      window_height_cm = window_height_max_cm;
      window_height_px = window_height_max_px;
      content_width_px = window_width_px - 2 * padding_px;
      content_height_px = window_height_px - 2 * padding_px;
      text_width_px = content_width_px - icon_wid_px_w_pad;
      text_height_px = content_height_px;
      break;
    case Pack.Vert:
      window_width_cm = window_width_max_cm;
      window_width_px = window_width_max_px;
      content_width_px = content_width_px_max;
      text_width_px = text_width_max_px;
      text_height_px = labelStyle.CalcHeight(g, text_width_px);
      content_height_px = Mathf.Max(icon_dim_px, text_height_px);
      content_height_px = Mathf.Min(content_height_px, content_height_px_max);
      window_height_px = padding_px * 2 + content_height_px;
      window_height_cm = m.toCm(window_height_px);
      text_height_px = content_height_px;
      break;
    case Pack.Horiz:
      window_height_cm = window_height_max_cm;
      window_height_px = window_height_max_px;
			content_height_px = content_height_px_max;
			text_height_px = content_height_px;

			labelStyle.CalcMinMaxWidth(g, out text_width_px_min, out text_width_px_max);

			// Width is the text's natural maximum width, capped at what fits beside the icon.
			text_width_px = Mathf.Min(text_width_px_max, text_width_max_px);
    	content_width_px = text_width_px + icon_wid_px_w_pad;
    	window_width_px = content_width_px + padding_px * 2;  
      break;
    case Pack.HorizVert:

      labelStyle.CalcMinMaxWidth(g, out text_width_px_min, out text_width_px_max);
      content_width_px = Mathf.Min(text_width_px_max, content_width_px_max - icon_wid_px_w_pad);

		  text_width_px = Mathf.Min(text_width_px_max, text_width_max_px);
		  content_width_px = text_width_px + icon_wid_px_w_pad;
		  window_width_px = content_width_px + padding_px * 2;

      text_height_px = labelStyle.CalcHeight(g, text_width_px);
      // Height fits the taller of icon and text, plus padding, but never exceeds the class
      // maximum.
      window_height_px = Mathf.Min(Math.Max(icon_dim_px, text_height_px) + 2 * padding_px,
                                   window_height_max_px);
      content_height_px = window_height_px - 2 * padding_px;
      text_height_px = content_height_px;
      break;
    }
    // Centimetre sizes are rederived from the final pixel sizes for every Pack mode.
    window_width_cm = m.toCm(window_width_px);
    window_height_cm = m.toCm(window_height_px);

    labelStyle.fontSize = fontSize_; // Restore the label's fontsize
	}

  /// <summary>
  /// Only ever sets the flag; clearing happens in GoTo and AssignLocation.
  /// </summary>
  public bool InTransit() { inTransit |= _x != ex || _y != ey;
		return inTransit; }

	/// <summary>
	/// Marks the notification at rest when already at the requested point and returns early when
	/// the target is unchanged. A new target starts a transit from the current position and time
	/// only when not already moving; a retarget mid-flight keeps the old start point and start
	/// time.
	/// </summary>
	public void GoTo(float ex, float ey) {
		if (ex == _x && ey == _y)
			inTransit = false;
		if (this.ex == ex && this.ey == ey)
			return;

		if (!inTransit) { // Initiate transit
			sx = _x;
			sy = _y;
			_startTime = _time;
			inTransit = true;
		}

		this.ex = ex;
		this.ey = ey;
	}

  /// <summary>
  /// Offset at which the next notification in the stack begins.
  /// </summary>
  public float DistToNext() {
    return dist + DistWidth();
  }

	/// <summary>
	/// Extent along the stacking axis: height for vertical stacks, width for Left and Right.
	/// </summary>
	public float DistWidth() {

		Achor achor = clazz.GetAchor();
		if (achor == Achor.Bottom || achor == Achor.BottomLeft || achor == Achor.BottomRight ||
		    achor == Achor.TopLeft || achor == Achor.Top || achor == Achor.TopRight || achor == Achor.Center)
			return window_height_px;

		if (achor == Achor.Left || achor == Achor.Right)
			return window_width_px;

		return 0f; // error case
	}


  /// <summary>
  /// Example: this at dist 0 with height 60, next at dist 120, leaves a 60 px gap.
  /// </summary>
  public float GapTo(Notification next) {
    return next.dist - dist - DistWidth();
  }

  /// <summary>
  /// True once the move-in transition and display time have passed; Update removes it one
  /// transition later.
  /// </summary>
  public bool OutTransit() {
    return _time > clazz.GetTransitionTime() + clazz.GetDisplayTime();
  }
}

/// <summary>
/// Scene component owning all regions; its public NotificationClass fields become named classes,
/// keyed by field name, in Start.
/// </summary>
public class Notifier : MonoBehaviour {
  public NotificationClass Notification, Info, Error;
  public NotificationClass Warning, Message, Welcome;
  public NotificationClass Achievement, Leaderboard, Reward;
  public NotificationClass Default = defaults();

  private Metrics m;

  /// <summary>
  /// notificationClasses is keyed by field name, regions by Achor value.
  /// </summary>
  private Hashtable notificationClasses = new Hashtable();
  private Hashtable regions = new Hashtable();

  /// <summary>
  /// Fallback settings used as parent of the other classes; numeric settings are stored as strings
  /// and read through NotificationClass getters.
  /// </summary>
  private static NotificationClass defaults() {
    NotificationClass d = new NotificationClass();
    d.style = Style.Button;
    d.achor = Achor.Top;
    d.moveIn = Move.Down;
    d.color = new Color(1f,1f,1f,1f);
    d.moveOut = Move.Up;
    d.fadeIn = Fade.NoFade;
    d.fadeOut = Fade.NoFade;
    d.delivery = Delivery.Queue;
    d.waitForRoom = "true";
    d.pack = Pack.Vert;
    d.fontSize = "80";
    d.transitionTime = "0.2";
    d.displayTime = "3";
    d.iconSize = "3";
    d.padding = "0.3";
    d.maxWidth = "13";
    d.maxHeight = "5";
    d.yPos = "5";
    d.xPos = "0";
    d.guiDepth = "-1000";

    return d;
  }

  /// <summary>
  /// unprepared holds Notify calls until the next Update; deleteList defers removals because a
  /// LinkedList cannot change while enumerated; moveList holds notifications whose class anchor no
  /// longer matches their region.
  /// </summary>
  private List<Notification> unprepared = new List<Notification>();
  private List<Notification> deleteList = new List<Notification>();
  private List<Notification> moveList = new List<Notification>();

  /// <summary>
  /// Returns at once so the caller can set onClick or onClose or call Close; overrides becomes the
  /// class and is given a parent during preparation.
  /// </summary>
  public Notification Notify(string message, string classId="Default", NotificationClass overrides = null) {
    Notification n = new Notification(message);
    n.classId = classId;
    n.clazz = overrides;
    unprepared.Add(n);
    return n;
  }

  /// <summary>
  /// An override class gets the named class as parent, or Default if the name is unknown; without
  /// an override the named class is used, else Default. The notification then joins the queue of
  /// the region for its resolved anchor.
  /// </summary>
  public void prepareNotification(Notification n) {
    NotificationClass overridenClass = null;
    if (n.classId != null) {
      overridenClass = notificationClasses[n.classId] as NotificationClass;
      if (overridenClass == null) {
        Debug.LogWarning("Notification: Error notificationClass \"" + n.classId + "\" is not configured.");
      }
    }
    NotificationClass implementationClass = n.clazz;
    if (implementationClass != null) {
      implementationClass.setParent(overridenClass == null ? Default : overridenClass);
      n.clazz = implementationClass;
    } else if (overridenClass != null) {
      n.clazz = overridenClass;
    } else {
      n.clazz = Default;
    }

    Achor a = n.clazz.GetAchor();
	  NotifRegion reg = regions[a] as NotifRegion;
	  reg.queue.AddLast(n);
  }

  /// <summary>
  /// Order per frame: fresh metrics, reset offsets on resize, prepare new notifications, expire and
  /// admit per region, requeue moved ones, then reposition every visible notification.
  /// </summary>
  void Update() {
    Metrics previous = m;
    m = new Metrics(); // metrics of the screen and stuff

    float deltaTime = Time.deltaTime;

    // Pixel offsets depend on screen size, and Fill only grows dist, so offsets are zeroed and
    // rebuilt from predecessors by the final AssignLocation pass.
    if (m.ScreenResized(previous)) {
      foreach (NotifRegion reg in regions.Values) {
        foreach (Notification n in reg.visible) {
          n.dist = 0;
        }
      }
    }

    // Check if we're going to display any new notifications
    foreach (Notification n in unprepared)
      prepareNotification(n);
    unprepared.Clear();

    foreach (NotifRegion reg in regions.Values) {
      foreach (Notification n in reg.visible) {
        Achor a = n.clazz.GetAchor();
        // An anchor changed at runtime: the notification leaves this region and is queued in its
        // new one after all regions are processed.
        if (a != reg.achor) {
          deleteList.Add(n);
          moveList.Add(n);
          continue;
        }

        // Held notifications keep their time, so they neither fade, exit nor expire.
        if (n.clazz.GetHold()) continue;

        n._time += deltaTime;
        // Removal comes after move-in, display and move-out, hence two transition times.
        if (n._time > n.clazz.GetDisplayTime() + n.clazz.GetTransitionTime() * 2) {
          deleteList.Add(n);
          if (n.onClose != null)
            try {
              n.onClose(n);
            } catch (Exception e) {
              Debug.LogException(e);
            }
        }
      }

      foreach (Notification dn in deleteList) {
        reg.visible.Remove(dn);
      }
      deleteList.Clear();

      // Check fits...
      foreach (Notification n in reg.queue) {
        Achor a = n.clazz.GetAchor();
        if (a != reg.achor) {
          deleteList.Add(n);
          moveList.Add(n);
          continue;
        }

        Delivery d = n.clazz.GetDelivery();
        LinkedListNode<Notification> addAfter = null;
        // Admissions earlier in this loop are already in visible, so later queued items are tested
        // against them.
        int hasRoomForVal = reg.HasRoomFor(n, m, out addAfter);
        int succeed = 0;
        // Not waiting for room counts as space, which lets Queue, Roll, Stack and Fill show at
        // once; Push still needs HasAdjacent.
        if (n.clazz.GetWaitForRoom() == false) {
          // If we don't have to wait for room, that's the same as having space.
          hasRoomForVal |= HasRoomForMask.HasSpace;
        }
        // Queue accepts either bit; succeed 1 appends, 2 prepends, 3 inserts after addAfter.
        if (d == Delivery.Queue && hasRoomForVal > 0) {
          succeed = 1;
        }
        if (d == Delivery.Push && HasMask(hasRoomForVal, HasRoomForMask.HasAdjacent)) {
          succeed = 2;
        }
        if (d == Delivery.Roll && HasMask(hasRoomForVal, HasRoomForMask.HasSpace)) {
          // Theoretically it even can skip the one in front of us if we need to (d == delivery.Roll)
          succeed = 1;
        }
        if (d == Delivery.Stack && HasMask(hasRoomForVal, HasRoomForMask.HasSpace)) {
          // We want to stack this bank on the bottom.
          // This should create space if there is no space currently.
          succeed = 1;
        }
        if (d == Delivery.Fill) {
          // All three weirdo modes if we are self placing... just take the one that fits
          if (HasMask(hasRoomForVal, HasRoomForMask.HasAdjacent) && (addAfter == null)) {
            succeed = 2;
          } else if (HasMask(hasRoomForVal, HasRoomForMask.HasAdjacent) && (addAfter != null)) {
            succeed = 3;
          } else if (HasMask(hasRoomForVal, HasRoomForMask.HasSpace)) {
            succeed = 1;
          }
        }

        if (succeed > 0) {
          if (succeed == 1)
            reg.visible.AddLast(n);
          if (succeed == 2)
            reg.visible.AddFirst(n);
          if (succeed == 3)
            reg.visible.AddAfter(addAfter, n);

          deleteList.Add(n);

          // Clearing initiated makes AssignLocation place it at its move-in start point.
          n.initiated = false;
          reg.AssignLocation(n, m);

          AudioClip sound = n.clazz.GetSound();
          if (sound != null) {
            // Sound plays only through an AudioSource on this same GameObject.
            AudioSource a_s = GetComponent<AudioSource>();
            if (a_s != null) {
              a_s.clip = sound;
              a_s.Play();
            }
          }
        }
      }

      foreach (Notification dn in deleteList) {
        reg.queue.Remove(dn);
      }
      deleteList.Clear();
    }

    // Moved notifications restart with dist 0 in their new region's queue and are tested from the
    // next frame on.
    foreach (Notification n in moveList) {
      n.dist = 0; // Reset dist for compaction
      Achor a = n.clazz.GetAchor();
      NotifRegion dreg = (regions[a] as NotifRegion);
      dreg.queue.AddLast(n);
    }
    moveList.Clear();

    // Visible lists are walked first to last, so each predecessor's dist is already updated when
    // its follower reads it.
    foreach (NotifRegion reg in regions.Values) {
      foreach (Notification n in reg.visible) {
        reg.AssignLocation(n, m); 
      }
    }
  }

	/// <summary>
	/// Draws each visible notification as a clickable background button, a text label inset by
	/// padding and icon width, and an optional icon, all tinted by a fade alpha. GUI skin and depth
	/// are restored in an outer finally; per notification, colour and label font size are restored
	/// in an inner one.
	/// </summary>
	void OnGUI () {
    GUISkin defaultSkin = GUI.skin;
    int defaultDepth = GUI.depth;
    try {
		foreach (NotifRegion r in regions.Values) {
			foreach (Notification n in r.visible) {
        NotificationClass n_class = n.clazz;
        GUISkin skin = n_class.GetGUISkin();
        if (skin == null) { Debug.LogError("No Skin in Notification Class"); continue; }

        GUIStyle label = skin.GetStyle("label");

				Style style = n_class.GetStyle();
				// The background style is looked up in the skin by the Style value's name.
				GUIStyle s = skin.GetStyle(style.ToString());
				Color c = GUI.color;
				float alpha = 1;
        int fs = label.fontSize;

				try {
          GUI.depth = n_class.GetGuiDepth();
          Texture icon = n_class.GetIcon();
          bool hasIcon = icon != null;

					GUI.skin = skin;

					float tt = n_class.GetTransitionTime();
					float dt = n_class.GetDisplayTime();

					Color bc = n_class.GetColor();
					Color tc = new Color(1f,1f,1f,1f);
					Color ic = new Color(1f,1f,1f,1f);

					// Text and icon colours are fixed opaque white here, so only the class colour
					// can trigger this warning.
					if (bc.a == 0f || tc.a == 0f || ic.a == 0f) {
						Debug.LogWarning("Notification (" + n.classId + ") color alpha is 0, and therefore will not be visible");
					}

					Fade fadeIn = n_class.GetFadeIn();
					// Fade-in raises alpha from 0 to 1 over the transition time; with 0.2 s and
					// _time 0.05 alpha is 0.25.
					if (fadeIn == Fade.Fade) {
						if (n._time < tt) {
              alpha = Mathf.InverseLerp(0f, tt, n._time);
						}
					}

					// After transition plus display time, fade-out lowers alpha back to 0 over one
					// more transition time.
					if (n._time > tt + dt) {
            float ft_time = tt + dt;
						if (n_class.GetFadeOut() == Fade.Fade) {
							alpha = 1f - Mathf.InverseLerp(ft_time, ft_time + tt, n._time);
						}
					}

					bc.a = bc.a * alpha;
					GUI.color = bc;
          // Empty text: the button only paints the background and catches clicks.
          bool on_click = GUI.Button(new Rect(n._x, n._y, n.window_width_px, n.window_height_px), string.Empty, s);
          if (on_click && n.onClick != null) {
            try {
              n.onClick(n);
            } catch (Exception e) {
              Debug.LogException(e);
            }
          }

          label.fontSize = (int)n.fontSize;
          float unityfontsize = n.fontSize / 100f;
          string ss = n.parsedMessage.Adjust(alpha, unityfontsize);

					tc.a = tc.a * alpha;
					GUI.color = tc;
          GUIContent labelContent = new GUIContent(ss);
          // Text starts after the left padding and icon width, which is 0 without an icon.
          GUI.Label(new Rect((int)(n._x + n.padding_px + n.icon_wid_px_w_pad),
              (int)(n._y + n.padding_px),
              (int)n.text_width_px, (int)n.text_height_px),
              labelContent, label);

					if (hasIcon) {
						ic.a = ic.a * alpha;
						GUI.color = ic;
						GUI.DrawTexture(new Rect(n._x + n.padding_px,
								n._y + n.padding_px,
								n.icon_dim_px, n.icon_dim_px), icon);
					}
				} finally {
          label.fontSize = fs;
					GUI.color = c;
				}
			}
    }
    } finally {
      GUI.skin = defaultSkin;
      GUI.depth = defaultDepth;
    }
	}

	/// <summary>
	/// Creates one region per Achor value, then uses reflection over public fields of type
	/// NotificationClass to register each non-null one under its field name and parent it to
	/// Default.
	/// </summary>
	void Start () {
		foreach (Achor achor in Enum.GetValues(typeof(Achor))) {
			NotifRegion r = new NotifRegion();
			r.achor = achor;
			regions[achor] = r;
    }
		// Setup default
		System.Type tNotifier = typeof(Notifier);
		FieldInfo[] fields = tNotifier.GetFields();
		foreach (FieldInfo field in fields) {
			if (typeof(NotificationClass) != field.FieldType) continue;
      NotificationClass d = field.GetValue(this) as NotificationClass;
      if (d != null) {
        notificationClasses[field.Name] = d;
      }
			if (d != Default)
				d.setParent(Default);
		}
	}

	/// <summary>
	/// True only when every bit of mask is set in x.
	/// </summary>
	static bool HasMask(int x, int mask) { return (x & mask) == mask; }
}
