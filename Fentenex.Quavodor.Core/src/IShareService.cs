/*
 * Sharing contract that saves snapshots to an image gallery, optionally with remarks, and saves a
 * PDF given as a PCLStorage IFile.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core
{
    public interface IShareService
    {
        Task SaveSnapshotsToImageGallery(IEnumerable<Snapshot> snapshots, bool withRemarks);

        Task SavePdf(IFile pdfExport);
    }
}
