/*
 * Event data describing a change to one annotation: the change type, id, colour, position, and the
 * reference width and height that the position is given in.
 */
using System;
namespace Fentenex.Quavodor.Core.Graphics.Utils
{
    public class AnnotationChangedArgs : EventArgs
    {
        public AnnotationChangeType AnnotationChangeType { get; set; }
        public string AnnotationId { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float ReferenceWidth { get; set; }
        public float ReferenceHeight { get; set; }
        public string SnapshotId { get; private set; }
        public string AnnotationColor { get; private set; }

        public AnnotationChangedArgs(AnnotationChangeType annotationChangeType, string annotationId, float x, float y, string annotationColor, float referenceWidth, float referenceHeight)
        {
            AnnotationChangeType = annotationChangeType;
            AnnotationId = annotationId;
            X = x;
            Y = y;
            ReferenceWidth = referenceWidth;
            ReferenceHeight = referenceHeight;
            AnnotationColor = annotationColor;
        }

        /// <summary>
        /// Unlike the first constructor, this one also sets SnapshotId and takes the colour before
        /// x and y; with the first one SnapshotId stays null.
        /// </summary>
        public AnnotationChangedArgs(AnnotationChangeType annotationChangeType, string annotationId, string snapshotId, string annotationColor, float x, float y, float referenceWidth, float referenceHeight)
        {
            AnnotationChangeType = annotationChangeType;
            SnapshotId = snapshotId;
            AnnotationId = annotationId;
            AnnotationColor = annotationColor;
            X = x;
            Y = y;
            ReferenceWidth = referenceWidth;
            ReferenceHeight = referenceHeight;
        }
    }
}
