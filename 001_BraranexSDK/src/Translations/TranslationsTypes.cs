using System;
using System.Collections.Generic;

namespace Braranex.SDK.Translations
{
    /// <summary>
    /// Describes the source from which translations are loaded.
    /// </summary>
    public interface ITranslationsDataSource
    {
        /// <summary>
        /// Returns <c>true</c> when the source can be read.
        /// </summary>
        bool CheckDataSourceAvailability();
        /// <summary>
        /// Returns the translations of a language, by key.
        /// </summary>
        IDictionary<string, string> GetTranslations(string languageCode);
        /// <summary>
        /// Creates a key that has no translation yet; returns <c>true</c> when it was created.
        /// </summary>
        bool TryCreateTranslationKey(string key);
    }

    /// <summary>
    /// Describes an item that can be translated.
    /// </summary>
    public interface ITranslationItem
    {
        /// <summary>
        /// Key of the translation, used as the text when none is found.
        /// </summary>
        string Value { get; }
    }
}
