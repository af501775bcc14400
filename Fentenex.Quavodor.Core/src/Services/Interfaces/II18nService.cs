/*
 * Translation contract: a current value, a language binder as text source, a settable ELanguage,
 * and key lookup with optional params arguments.
 */
using BelroNex.Pcl.Translate;
using MvvmCross.Converters;
using MvvmCross.Plugin;
namespace Fentenex.Quavodor.Core.Services.Interfaces
{
    public interface II18nService
    {
        string Current { get; }

        ILanguageBinder TextSource { get; }

        ELanguage Language { get; set; }

        string Translate(string key);

        string Translate(string key, params object[] args);
    }
}
