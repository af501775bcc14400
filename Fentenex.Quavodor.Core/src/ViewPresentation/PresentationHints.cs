/*
 * Builds MvvmCross presentation bundles whose keys act as flags, and reads those flags back from a
 * navigation request. Only whether a key is present counts; its stored value is never read.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;

namespace Fentenex.Quavodor.Core.ViewPresentation
{
    /// <summary>
    /// Presentation bundles that view models pass to Navigate, and the checks the presenter makes
    /// on the request's presentation values.
    /// </summary>
    public static class PresentationHints
    {
        /// <summary>
        /// The same constant must be used when building a bundle and when checking it, because the
        /// key string is the flag.
        /// </summary>
        const string PresentedModally = "PresentedModally";
        const string PresentedFormSheet = "PresentedFormSheet";
        const string FormSheetCustomized = "FormSheetCustomized";
        const string SendPlayerToBackground = "SendPlayerToBackground";
        const string BackstackClear = "BackstackClear";
        const string PresentAsChildVC = "PresentAsChildVC";

        /// <summary>
        /// Each read builds a new bundle, so no bundle instance is shared between navigations.
        /// </summary>
        public static IMvxBundle BundlePresentedModally => Bundle(PresentedModally);

        public static IMvxBundle BundleBackstackClear => Bundle(BackstackClear);

        public static IMvxBundle BundlePresentAsChildVC => Bundle(PresentAsChildVC);

        /// <summary>
        /// Sets two flags, so IsPresentedFormSheet is true for this bundle as well.
        /// </summary>
        public static IMvxBundle BundlePresentedFormSheetCustomized => Bundle(PresentedFormSheet, FormSheetCustomized);

        /// <summary>
        /// A form sheet; with sendPlayerToBackground the live stream player is hidden behind it.
        /// </summary>
        public static IMvxBundle BundlePresentedFormSheet(bool sendPlayerToBackground = false)
        {
            return sendPlayerToBackground ? Bundle(PresentedFormSheet, SendPlayerToBackground) : Bundle(PresentedFormSheet);
        }

        public static bool IsPresentedModally(MvxViewModelRequest request) => Has(request, PresentedModally);

        public static bool IsPresentedFormSheet(MvxViewModelRequest request) => Has(request, PresentedFormSheet);

        public static bool ShouldSendPlayerToBackground(MvxViewModelRequest request) => Has(request, SendPlayerToBackground);

        /// <summary>
        /// Each key maps to "True". Keys must be distinct, because ToDictionary throws on a
        /// duplicate; for example, Bundle(PresentedFormSheet, SendPlayerToBackground) gives two
        /// entries.
        /// </summary>
        static IMvxBundle Bundle(params string[] keys)
        {
            return new MvxBundle(keys.ToDictionary(key => key, key => bool.TrueString));
        }

        static bool Has(MvxViewModelRequest request, string key)
        {
            // Returns false when the request or its presentation values are null, so a plain
            // navigation counts as having no flags.
            return request?.PresentationValues != null && request.PresentationValues.ContainsKey(key);
        }
    }
}
