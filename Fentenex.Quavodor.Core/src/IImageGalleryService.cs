/*
 * Builds image data with remarks for one deck snapshot; the result is a list of byte arrays, so
 * several images can come back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using PCLStorage;
using Fentenex.Quavodor.Core.Model;
using Fentenex.Quavodor.Core.Repositories.Interface;
using Fentenex.Quavodor.Core.Services;
using Fentenex.Quavodor.Core.Services.Interfaces;
using SkiaSharp;

namespace Fentenex.Quavodor.Core
{
    public interface IImageGalleryService
    {
        Task<List<byte[]>> CreateSnapshotGalleryImageWithRemarks(string deckId, Snapshot snapshot);
    }
}
