/*
 * Holds app-wide state in one shared instance, created by the static constructor and reachable
 * only through Instance. Callers read and write the selected deck, colour, line thickness and
 * display flags as plain properties, with no change notification.
 */
namespace Fentenex.Quavodor.Core
{
  using Model;
  using Fentenex.Quavodor.Core.Graphics.Drawable;
  using SkiaSharp;

  public sealed class GlobalState
  {
    static GlobalState()
    {
      Instance = new GlobalState();
    }

    private GlobalState()
    {
    }

    public static GlobalState Instance { get; private set; }

    public Deck SelectedDeck { get; set; }

    /// <summary>
    /// Starts at the first colour of the palette (black) until one is picked.
    /// </summary>
    public System.Drawing.Color SelectedColor { get; set; } = System.Drawing.Color.FromArgb(255, 0, 0, 0);

    /// <summary>
    /// Computed on each read from SelectedColor, so it tracks whatever colour was last set.
    /// </summary>
    public SKColor SelectedSKColor => Colors.CBColors.ConvertColorToSKColor(Instance.SelectedColor);

    public bool IsConnectedToCBNetwork { get; set; }

    public float Scale { get; set; }

    public SKSize CurrentResolution { get; set; }

    public LineThickness SelectedLineThickness { get; set; } = LineThickness.Thin;

    public PlayerVisibilityState PlayerVisibility { get; set; } = PlayerVisibilityState.Closed;

    public bool IsFullScreen { get; set; }

    public string NewFolderName { get; set; }

    public bool HasSeenOverLayAfterDisconnecting { get; set; }

    public bool Streamonly => false;
  }
}
