/*
 * Chooses a library picture using a config, saves it to a desired path and returns a
 * PictureResponse.
 */
using System.Threading.Tasks;
using Fentenex.Quavodor.Core.Model;

namespace Fentenex.Quavodor.Core.Services.Interfaces
{
    public interface IPictureChooserTask
    {
        Task<PictureResponse> ChooseAndSavePictureFromLibrary(PictureChooserConfig config, string desiredPath);
    }
}
