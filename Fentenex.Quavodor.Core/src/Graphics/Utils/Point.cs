/*
 * Mutable X and Y pair; as a class, copied references share changes.
 */
namespace Fentenex.Quavodor.Core.Graphics.Utils
{
    public class Point
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Point()
        {
        }
    }
}
