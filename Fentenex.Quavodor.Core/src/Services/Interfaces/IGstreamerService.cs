/*
 * Video pipeline contract: load or unload the pipeline, attach a view passed as object, take
 * screenshots to a path, and adjust viewport and zoom. It exposes the current status, whether
 * snapshots can be taken, and an IGstreamerDelegate slot for status callbacks.
 */
using System;
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;
using SkiaSharp;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
    public interface IGstreamerService
    {
        GStreamerStatus Status { get; }

        bool CanTakeSnapshots { get; }

        IGstreamerDelegate Delegate { get; set; }

        void SetVideoView(object view);

        Task<PictureResponse> TakeScreenShot(string desiredPath);

        void LoadPipeline();
        
        void UnloadPipeline();
		
        void UpdateViewPort(bool shouldUpdateViewPort, bool updateNow);

        void EnableZoom(bool enableZoom, bool enableFling);
	}
}
