/*
 * PDF export written to a stream the caller passes in, covering either a whole deck by id or a
 * chosen set of snapshots, with remarks optional.
 */
using System.IO;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core
{
    public interface IPdfService
    {
        Task CreateFullDeckExportPdf(string deckId, Stream stream, bool withRemarks);

        Task CreateSnapshotSelectionExportPdf(Stream stream, System.Collections.Generic.IEnumerable<Snapshot> snapshots, bool withRemarks);
    }
}
