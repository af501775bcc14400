/*
 * Resolves the app's current language code and serves translated text for it. Current takes the
 * saved setting, else a supported code found inside the device language, else the first supported
 * code, and caches the choice in _current. TextSource lazily builds a language binder for that
 * code. Setting Language saves the new code and clears both caches so the next read rebuilds them.
 */
using BelroNex.Pcl.Translate;
using BelroNex.Plugin.Device;
using MvvmCross;
using Fentenex.Quavodor.Core.Services.Interfaces;
using System;
using System.Linq;
using System.Reflection;

namespace Fentenex.Quavodor.Core.Services
{
	public class I18nService : II18nService
	{
		readonly ISettingsService _settings;
		readonly IDevice _device;
		string _current;
		ILanguageBinder _textSource;

		public I18nService(ISettingsService settings, IDevice device)
		{
			_settings = settings;
			_device = device;
		}

		public string Current
		{
			get
			{
				if (!String.IsNullOrEmpty(_current)) return _current;

				if (!String.IsNullOrEmpty(_settings.LanguageCode))
				{
					_current = _settings.LanguageCode;
					return _current;
				}

				_current = _device?.Language;
				// Contains matches a device value such as "fr-BE" against "fr"; the first match in
				// _available order wins and is kept in place of the full device string.
				if (!String.IsNullOrEmpty(_current) &&
					_available.Any(_current.Contains))
					return _current = _available.First(_current.Contains);

				// Neither setting nor device matched, so this falls back to "en", the first entry
				// of _available.
				_current = _available[0];
				return _current;
			}
		}

		public ILanguageBinder TextSource
		{
			get
			{
				if (_textSource is null)
					_textSource = CreateTextProvider(Current);
				return _textSource;
			}
		}

		public ELanguage Language
		{
			get { return LanguageForIdentifier(Current); }
			set
			{
				// An enum value without a case throws ArgumentException here, before either cache
				// is cleared.
				_settings.LanguageCode = IdentifierForLanguage(value);
				// Clearing is required because Current returns its cached value before checking
				// the setting, so the new code would otherwise be ignored.
				_current = null;
				_textSource = null;
			}
		}

		public string Translate(string key)
		{
			var result = TextSource.GetText(key);
			// A missing key returns the key itself, e.g. "Save" gives "Save"; found text such as
			// "Hello\r\n" becomes "Hello".
			return String.IsNullOrEmpty(result)
				? key : result.TrimEnd('\r', '\n');
		}

		public string Translate(string key, params object[] args)
		{
			var result = TextSource.GetText(key, args);
			return String.IsNullOrEmpty(result)
				? key : result.TrimEnd('\r', '\n');
		}

		static ILanguageBinder CreateTextProvider(string language)
		{
			var appType = typeof(App).GetTypeInfo();

			var defaultNamespace = appType.Assembly.GetName().Name;
			return new LanguageBinder(
				new TextProviderBuilder(defaultNamespace, language, true).TextProvider);
		}

		static string IdentifierForLanguage(ELanguage language)
		{
			switch (language)
			{
			case ELanguage.English: return "en";
			case ELanguage.Dutch: return "nl";
			case ELanguage.French: return "fr";
			case ELanguage.German: return "de";
			case ELanguage.Italian: return "it";
			case ELanguage.Japanese: return "ja";
			case ELanguage.Spanish: return "es";
			case ELanguage.Hungarian: return "hu";
			case ELanguage.Portuguese: return "pt";
			case ELanguage.Russian: return "ru";
			default: throw new ArgumentException("Unknown language");
			}
		}

		/// <summary>
		/// Order matters: Current takes the first code contained in the device language and
		/// defaults to index 0.
		/// </summary>
		static string[] _available = new[]
			{ "en", "nl", "fr", "de", "it", "es", "hu", "pt", "ja", "ru" };
		static ELanguage LanguageForIdentifier(string identifier)
		{
			// Input is trimmed and lowercased, so " FR" gives French; unknown codes fall through
			// to English.
			switch (identifier.ToLowerInvariant().Trim())
			{
			case "en": return ELanguage.English;
			case "nl": return ELanguage.Dutch;
			case "fr": return ELanguage.French;
			case "de": return ELanguage.German;
			case "it": return ELanguage.Italian;
			case "ja": return ELanguage.Japanese;
			case "es": return ELanguage.Spanish;
			case "hu": return ELanguage.Hungarian;
			case "pt": return ELanguage.Portuguese;
			case "ru": return ELanguage.Russian;
			}
			return ELanguage.English;
		}
	}
}
