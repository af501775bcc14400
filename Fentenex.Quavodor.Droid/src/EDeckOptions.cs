namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The item ids of DeckOptionsPopupMenu.
    /// </summary>
    public enum EDeckOptions
    {
        RenameFolder = 0,
        EditPresentor = 1,
        EditLocation = 2,
        Select = 3,
        DeleteFolder = 4
    }
}
