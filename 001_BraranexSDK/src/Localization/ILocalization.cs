namespace Braranex.SDK.Localization
{
    /// <summary>
    /// Describes a currency.
    /// </summary>
    public interface ICurrencyInfo
    {
        /// <summary>
        /// Code, description and symbol identifying one currency.
        /// </summary>
        string CurrencyCode { get; }
        string CurrencyDescription { get; }
        string CurrencySymbol { get; }
    }

    /// <summary>
    /// Describes a language.
    /// </summary>
    public interface ILanguageInfo
    {
        /// <summary>
        /// Code and display description of one language.
        /// </summary>
        string LanguageCode { get; }
        string LanguageDescription { get; }
    }

    /// <summary>
    /// Describes a translation provider.
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// Gets the available languages.
        /// </summary>
        ILanguageInfo[] Languages { get; }
        /// <summary>
        /// Translates the key in the requested language.
        /// </summary>
        string Translate(string key, string languageCode, params string[] @params);
        /// <summary>
        /// Loads the requested languages.
        /// </summary>
        void Load(params string[] languages);
    }
}
