namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Where SelectionItemDecoration draws around the selected item: over it, or at its right end.
    /// </summary>
    public enum SelectionGravity
    {
        Center,
        Right
    }
}
