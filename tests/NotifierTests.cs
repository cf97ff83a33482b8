using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's stand-ins are static (screen, time, what is drawn): the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NotifierTests {
  const float dt = 0.05f;
  readonly Notifier notifier;
  readonly Frames frames;

  /// <summary>
  /// Screen and Time are static and some tests change the screen size, so each test sets the screen
  /// again here.
  /// </summary>
  public NotifierTests() {
    Screen.width = 1280;
    Screen.height = 720;
    Screen.dpi = 96;
    GameObject host = new GameObject("Notifier");
    host.AddComponent<AudioSource>();
    notifier = host.AddComponent<Notifier>();
    notifier.Default.skin = new GUISkin();
    frames = new Frames(notifier);
  }

  /// <summary>
  /// Steps whole frames. Run(1) is 20 frames and Run(2.5f) is 50, and any span shorter than one
  /// frame, such as Run(dt), is still one frame.
  /// </summary>
  void Run(float seconds) {
    for (int i = 0; i < Mathf.Max(1f, seconds / dt); i++) frames.Step(dt);
  }

  /// <summary>
  /// GUI.drawn holds only the last frame's draws, because each Step clears it before OnGUI.
  /// </summary>
  static List<GUI.Drawn> Drawn(string what) { return GUI.drawn.Where(d => d.what == what).ToList(); }
  static List<Rect> Boxes() { return Drawn("Button").Select(d => d.rect).ToList(); }
  static List<string> Texts() { return Drawn("Label").Select(d => d.text).ToList(); }

  [Fact]
  public void DefaultClassShowsOneAfterAnotherAndCloses() {
    List<string> closed = new List<string>();
    notifier.Notify("Hello").onClose = n => closed.Add(n.message);
    notifier.Notify("World").onClose = n => closed.Add(n.message);
    Run(1);
    Assert.Equal(new[] { "Hello" }, Texts());
    // The rects are compared as strings because Rect prints whole pixels: 394.35 prints as 394 and
    // 61.68 as 62. The width 491.34 px is 13 cm at 96 dpi.
    Assert.Equal(new Rect(394.35f, 36, 491.34f, 61.68f).ToString(), Boxes()[0].ToString());
    Run(2.5f); // 3.5 s: past transition + display + transition (3.4 s)
    Assert.Equal(new[] { "Hello" }, closed);
    Assert.Equal(new[] { "World" }, Texts());
  }

  [Fact]
  public void CloseKillAndHold() {
    Notification closing = notifier.Notify("a", "Default", new NotificationClass { delivery = Delivery.Stack });
    Notification killed = notifier.Notify("b", "Default", new NotificationClass { delivery = Delivery.Stack });
    notifier.Notify("c", "Default", new NotificationClass { delivery = Delivery.Stack, hold = "true" });
    bool onClose = false;
    closing.onClose = n => onClose = true;
    Run(1);
    // Close and Kill are called between frames. One more frame shows that a's onClose ran and that
    // neither a nor b is drawn any more, while c, held, stays through 10 s.
    closing.Close();
    killed.Kill();
    Run(dt);
    Assert.True(onClose);
    Assert.Equal(new[] { "c" }, Texts());
    Run(10);
    Assert.Equal(new[] { "c" }, Texts());
  }

  [Fact]
  public void ClassesInheritFromTheNamedClassAndDefault() {
    notifier.Info.achor = Achor.BottomRight;
    notifier.Info.displayTime = "1";
    notifier.Notify("info", "Info");
    notifier.Notify("over", "Info", new NotificationClass { achor = Achor.TopLeft });
    notifier.Notify("unknown", "Nope");
    Run(1);
    Rect info = Boxes()[Texts().IndexOf("info")], over = Boxes()[Texts().IndexOf("over")];
    Assert.Equal(1280, info.x + info.width, 2); // Info's anchor
    Assert.Equal(491.34f, info.width, 2);       // Default's size
    // 36 px is 5% of the 720 px screen height, and the bottom-right corner in a later test sits at
    // 95%.
    Assert.Equal((0f, 36f), (over.x, over.y));  // its own anchor
    Assert.Contains("unknown", Texts());        // Default's Top region
    Run(0.5f); // Info's 1.4 s lifetime has passed, for the override too
    Assert.Equal(new[] { "unknown" }, Texts());
  }

  [Theory]
  [InlineData(Delivery.Push)]
  [InlineData(Delivery.Stack)]
  [InlineData(Delivery.Roll)]
  [InlineData(Delivery.Fill)]
  public void StackingPutsTheSecondNextToTheFirst(Delivery delivery) {
    notifier.Default.delivery = delivery;
    notifier.Notify("one");
    notifier.Notify("two");
    Run(1);
    // Sorting by y leaves the draw order unchecked. Under each delivery, the second box's top must
    // meet the first box's bottom.
    List<Rect> boxes = Boxes().OrderBy(b => b.y).ToList();
    Assert.Equal(2, boxes.Count);
    Assert.Equal(boxes[0].x, boxes[1].x);
    Assert.Equal(boxes[0].y + boxes[0].height, boxes[1].y, 2);
  }

  [Theory]
  [InlineData("true", 1)]
  [InlineData("false", 2)]
  public void ARegionWithNoRoomKeepsTheNotificationQueued(string waitForRoom, int shown) {
    notifier.Default.delivery = Delivery.Stack;
    notifier.Default.pack = Pack.None;
    // With Pack.None a box is its full maxHeight, here 12 cm or about 454 px. Two boxes need about
    // 907 px, more than the 720 px screen holds, so only waitForRoom "true" holds the second one
    // back.
    notifier.Default.maxHeight = "12";
    notifier.Default.waitForRoom = waitForRoom;
    notifier.Notify("one");
    notifier.Notify("two");
    Run(1);
    Assert.Equal(shown, Boxes().Count);
  }

  [Theory]
  [InlineData(Achor.Right)]  // stacks leftward
  [InlineData(Achor.Center)] // stacks downward from mid-screen
  public void FillStacksTheSecondNextToTheFirstOnAWideShortScreen(Achor achor) {
    Screen.width = 2000;
    Screen.height = 300;
    notifier.Default.achor = achor;
    notifier.Default.delivery = Delivery.Fill;
    notifier.Default.yPos = "0";
    notifier.Notify("one");
    notifier.Notify("two");
    Run(1);
    // Sorting by x + y puts the leftmost or topmost box first. For Right, the first box's right
    // edge meets the second box's left edge; for Center, the first box's bottom meets the second
    // box's top.
    List<Rect> boxes = Boxes().OrderBy(b => b.x + b.y).ToList();
    Assert.Equal(2, boxes.Count);
    if (achor == Achor.Right)
      Assert.Equal(boxes[0].x + boxes[0].width, boxes[1].x, 2);
    else
      Assert.Equal(boxes[0].y + boxes[0].height, boxes[1].y, 2);
  }

  [Fact]
  public void CornersAndCenterAndAMovedAnchor() {
    notifier.Info.achor = Achor.Center;
    notifier.Info.yPos = "1";
    notifier.Warning.achor = Achor.BottomRight;
    notifier.Notify("center", "Info");
    notifier.Notify("corner", "Warning");
    Run(1);
    Rect center = Boxes()[Texts().IndexOf("center")], corner = Boxes()[Texts().IndexOf("corner")];
    // yPos "1" moves the centred box down by 1 cm, which is 96 / 2.54 ≈ 37.8 px.
    Assert.Equal(((1280 - center.width) / 2, (720 - center.height) / 2 + 96 / 2.54f), (center.x, center.y));
    Assert.Equal((1280 - corner.width, 720 * 0.95f - corner.height), (corner.x, corner.y));
    // A change to the class after Notify moves the box that is already shown, so its settings are
    // read again on later frames.
    notifier.Warning.achor = Achor.TopLeft;
    Run(1);
    corner = Boxes()[Texts().IndexOf("corner")];
    Assert.Equal((0f, 36f), (corner.x, corner.y));
  }

  [Fact]
  public void PackSizesTheBoxToItsText() {
    string text = "one two three"; // one line; twice it takes two
    // Shows the text for one frame, then reads the doubled text 3.5 s later, after the short one's
    // 3.4 s have run; the last 3.5 s clears the screen. The Rect only carries four numbers: the
    // short box's width and height, then the long box's width and height.
    Rect Size(Pack pack) {
      notifier.Notify(text, "Default", new NotificationClass { pack = pack });
      Run(dt);
      Rect box = Boxes()[0];
      notifier.Notify(text + " " + text, "Default", new NotificationClass { pack = pack });
      Run(3.5f);
      Rect longer = Boxes()[0];
      Run(3.5f);
      return new Rect(box.width, box.height, longer.width, longer.height);
    }
    // The largest box is 13 × 5 cm, which is 491.34 × 188.98 px at 96 dpi.
    float maxW = 13 * 96 / 2.54f, maxH = 5 * 96 / 2.54f;
    Rect none = Size(Pack.None), vert = Size(Pack.Vert), horiz = Size(Pack.Horiz), both = Size(Pack.HorizVert);
    Assert.Equal((maxW, maxH, maxW, maxH), (none.x, none.y, none.width, none.height));
    Assert.Equal((maxW, maxW), (vert.x, vert.width));
    Assert.True(vert.y < vert.height && vert.height <= maxH);
    Assert.Equal((maxH, maxH), (horiz.y, horiz.height));
    Assert.True(horiz.x < horiz.width && horiz.width <= maxW);
    Assert.True(both.x < maxW && both.y < both.height);
  }

  [Fact]
  public void DrawingFadesClicksSoundsAndIcons() {
    notifier.Default.fadeIn = Fade.Fade;
    notifier.Default.sound = new AudioClip();
    notifier.Default.icon = new Texture { name = "icon" };
    Notification clicked = null;
    notifier.Notify("hi").onClick = n => clicked = n;
    Run(dt);
    // This is the label's alpha on the first frame. While fading in it starts below 1 and rises on
    // the next frame.
    float first = Drawn("Label")[0].color.a;
    Run(dt);
    Assert.True(first < Drawn("Label")[0].color.a && first < 1);
    Assert.Equal("icon", Drawn("Texture")[0].text);
    // The stub AudioSource sets isPlaying only when Play is called with a clip, so this shows that
    // the class sound was played.
    Assert.True(notifier.GetComponent<AudioSource>().isPlaying);
    Run(1);
    Rect box = Boxes()[0];
    // Clicks one pixel inside the box's corner. Only the next Step's GUI sees the click.
    frames.Click(box.x + 1, box.y + 1);
    Run(dt);
    Assert.Equal("hi", clicked.message);
  }

  [Fact]
  public void RichTextScalesSizesAndFadesColours() {
    // <size=150> × 0.4 gives 60. An unstated alpha counts as ff, and 255 × 0.5 = 127.5 rounds to
    // 128, 0x80; 0x80 × 0.5 gives 0x40. <b> and <color=red> do not match the pattern and stay as
    // written.
    ParsedRichText text = new ParsedRichText("<b>a</b><size=150>b</size><color=#ff0000>c<color=#00ff0080>d<color=red>");
    Assert.Equal("<b>a</b><size=60>b</size><color=#ff000080>c<color=#00ff0040>d<color=red>", text.Adjust(0.5f, 0.4f));
  }

  [Theory]
  [InlineData("2", 1000, 2)]
  [InlineData("1,2", 100, 1)]   // smaller than a small phone: the small size
  [InlineData("1,2", 661, 1.5f)] // a 17.5 cm diagonal
  [InlineData("1,2", 5000, 2)]  // larger than a large tablet: the large size
  public void MetricsLerpBySize(string setting, int width, float cm) {
    // A height of 0 makes the diagonal equal to the width. 661 px is about 17.49 cm, 0.499 of the
    // way from 10 to 25 cm, which gives 1.499, or 1.50 to two places. 100 px is 2.6 cm and 5000 px
    // is 132 cm, so both clamp to the small and large ends.
    Screen.width = width;
    Screen.height = 0;
    Assert.Equal(cm, new Metrics().Lerp(setting), 2);
  }
}
