using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// A message in Unity's rich text, parsed once, so that each frame can give it back with its sizes
/// scaled and its colours faded.
/// </summary>
public class ParsedRichText {
  private static readonly Regex Tag = new Regex("<size=([0-9]+)>|<color=#([0-9a-fA-F]{6})([0-9a-fA-F]{2})?>");

  // Each part writes itself for a given alpha and scale.
  private readonly List<Func<float, float, string>> parts = new List<Func<float, float, string>>();

  public ParsedRichText(string message) {
    int at = 0;
    foreach (Match tag in Tag.Matches(message)) {
      string text = message.Substring(at, tag.Index - at);
      parts.Add((alpha, scale) => text);
      if (tag.Groups[1].Success) {
        int size = int.Parse(tag.Groups[1].Value, CultureInfo.InvariantCulture);
        parts.Add((alpha, scale) => "<size=" + Math.Round(size * scale) + ">");
      } else {
        string rgb = tag.Groups[2].Value;
        int a = tag.Groups[3].Success ? Convert.ToInt32(tag.Groups[3].Value, 16) : 255;
        parts.Add((alpha, scale) => "<color=#" + rgb + ((int)Math.Round(a * alpha)).ToString("x2") + ">");
      }
      at = tag.Index + tag.Length;
    }
    string rest = message.Substring(at);
    parts.Add((alpha, scale) => rest);
  }

  /// <summary>
  /// Each &lt;size=N&gt; becomes N × scale, rounded, and each &lt;color=#rrggbb[aa]&gt; gets its alpha
  /// multiplied by alpha; the rest is unchanged.
  /// </summary>
  public string Adjust(float alpha, float scale) {
    StringBuilder sb = new StringBuilder();
    foreach (Func<float, float, string> part in parts)
      sb.Append(part(alpha, scale));
    return sb.ToString();
  }
}
