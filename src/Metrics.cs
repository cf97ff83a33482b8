using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The screen as one frame sees it, and conversions between centimetres and pixels.
/// </summary>
public class Metrics {
  // Sizes given as "small,large" run from a small phone's diagonal to a large tablet's.
  private const float SmallDiagonalCm = 10f;
  private const float LargeDiagonalCm = 25f;

  public float screen_width_px = Screen.width;
  public float screen_height_px = Screen.height;
  public float dpcm = Screen.dpi / 2.54f;

  public float toPx(float cm) { return cm * dpcm; }
  public float toCm(float px) { return px / dpcm; }

  public bool ScreenResized(Metrics previous) {
    return previous == null || previous.screen_width_px != screen_width_px || previous.screen_height_px != screen_height_px;
  }

  /// <summary>
  /// A size setting in cm: one number as it is, or "small,large" interpolated by the screen's
  /// diagonal. Example: "1,2" on a 17.5 cm screen gives 1.5.
  /// </summary>
  public float Lerp(string setting) {
    string[] sizes = setting.Split(',');
    float small = float.Parse(sizes[0], CultureInfo.InvariantCulture);
    if (sizes.Length == 1) return small;
    float diagonal = toCm((float)Math.Sqrt(screen_width_px * screen_width_px + screen_height_px * screen_height_px));
    float large = float.Parse(sizes[1], CultureInfo.InvariantCulture);
    return Mathf.Lerp(small, large, Mathf.InverseLerp(SmallDiagonalCm, LargeDiagonalCm, diagonal));
  }

  public float LerpWidthBounded(string setting) { return Mathf.Min(Lerp(setting), toCm(screen_width_px)); }
  public float LerpHeightBounded(string setting) { return Mathf.Min(Lerp(setting), toCm(screen_height_px)); }
}
