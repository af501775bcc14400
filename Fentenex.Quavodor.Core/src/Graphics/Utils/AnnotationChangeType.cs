/*
 * Kinds of annotation change; Create is the first member and so the default.
 */
namespace Fentenex.Quavodor.Core.Graphics.Utils
{
    public enum AnnotationChangeType
    {
        Create,

        Move,

        Select,

        Delete
    }
}
