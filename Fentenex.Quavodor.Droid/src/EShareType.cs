namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// The item ids of SharePopupMenu.
    /// </summary>
    public enum EShareType
    {
        SaveToGalleryWithRemarks = 0,
        SaveToGalleryWithoutRemarks = 1,
        SharePdfWithRemarks = 2,
        SharePdfWithoutRemarks = 3
    }
}
