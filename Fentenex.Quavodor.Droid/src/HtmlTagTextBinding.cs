using Android.Widget;

namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Text with HTML tags, shown formatted the way HtmlTextBinding shows it.
    /// </summary>
    public class HtmlTagTextBinding : HtmlTextBinding
    {
        public HtmlTagTextBinding(TextView view) : base(view)
        {
        }
    }
}
