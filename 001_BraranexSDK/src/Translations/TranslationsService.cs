using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Braranex.SDK.Logging;
using Braranex.SDK;

namespace Braranex.SDK.Translations
{
    /// <summary>
    /// Keeps an in-memory cache of translations for the active language, loaded from a data source.
    /// </summary>
    public abstract class TranslationsService
    {
        /// <summary>
        /// Classe interna per la gestione della visualizzazione in modalità debug delle traduzioni
        /// </summary>
        private class TranslationItem
        {
            /// <summary>
            /// Restituisce o imposta il valore
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// Restiruisce o imposta se il valore della traduzione è personalizzato
            /// </summary>
            public bool IsCustom { get; set; }

            public TranslationItem(string value, bool isCustom)
            {
                this.Value = value;
                this.IsCustom = isCustom;
            }
        }

        /// <summary>
        /// Enumerazione che definisce se il servizio è dis onibile o meno
        /// </summary>
        public enum TranslationsAvailabilities
        {
            NotAvailables = 0, OnLoading = 1, Availables = 2
        }



        /// <summary>
        /// Cache interna delle traduzioni
        /// </summary>
        private ConcurrentDictionary<string, string> _translations = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Servizio di log
        /// </summary>
        protected ILoggingService _logs;

        private string _activeLanguage;

        public string ActiveLanguage
        {
            get { return _activeLanguage; }
        }

        private bool _autoCreateMissingTranslations;

        public bool AutoCreateMissingTranslations
        {
            get { return _autoCreateMissingTranslations; }
        }

        private ITranslationsDataSource _dataSource;

        private TranslationsAvailabilities _translationsAvailability;

        public TranslationsAvailabilities TranslationsAvailability
        {
            get { return _translationsAvailability; }
        }

        
        public TranslationsService(ILoggingService loggingService
            , ITranslationsDataSource dataSource, string activeLanguage, bool autoCreateMissingTranslations)
        {
            // A null or empty language is rejected. A missing logging service is replaced by one
            // that discards entries.
            if (activeLanguage.IsEmpty())
            {
                throw new ArgumentNullException("The activeLanguage parameter cannot be null");
            }

            if (loggingService != null)
            {
                _logs = loggingService; 
            }
            else
            {
                _logs = new NullLoggingService();
            }

            _activeLanguage = activeLanguage;
            _dataSource = dataSource;
            _autoCreateMissingTranslations = autoCreateMissingTranslations;

            // Loading happens inside the constructor. A failure is logged and leaves the service
            // NotAvailables without throwing.
            this.LoadTranslations();
        }

        /// <summary>
        /// Cambia la lingua attualmente attiva
        /// </summary>
        /// <param name="languageCode">Lingua da attivare</param>
        /// <param name="forceReloading">Ricarica le traduzioni indipendentemente da un eventuale modifica della lingua attuale</param>
        public void ChangeActiveLanguage(string languageCode, bool forceReloading)
        {
            // The language comparison is case-insensitive. The same language is loaded again only
            // when forceReloading is true.
            if (_activeLanguage.Equals(languageCode, StringComparison.CurrentCultureIgnoreCase) && forceReloading == false)
            {
                return;
            }

            this.LoadTranslations(languageCode);
            _activeLanguage = languageCode;
        }

        /// <summary>
        /// Carica le traduzioni nella lingua attuale
        /// </summary>
        public void LoadTranslations()
        {
            this.LoadTranslations(this.ActiveLanguage);
        }

        /// <summary>
        /// Carica le traduzioni di una specifica lingua
        /// </summary>
        /// <param name="languageCode">Lingua alla quale vengono impostate le traduzioni</param>
        protected void LoadTranslations(string languageCode)
        {
            try
            {
                // The language is switched before the source is checked, so an unavailable source
                // still changes ActiveLanguage and empties the cache of the previous language.
                _translationsAvailability = TranslationsAvailabilities.OnLoading;
                _activeLanguage = languageCode;

                if (_dataSource.CheckDataSourceAvailability() == false)
                {
                    _translations = new ConcurrentDictionary<string, string>();
                    _translationsAvailability = TranslationsAvailabilities.NotAvailables;
                    return;
                }

                // The cache is replaced as a whole, so readers see either the old set or the new
                // one.
                _translations = new ConcurrentDictionary<string, string>(_dataSource.GetTranslations(languageCode));

                _translationsAvailability = TranslationsAvailabilities.Availables;

                return;
            }
            catch (Exception e)
            {
                _logs.AppendError("Servizio traduzione - caricamento traduzioni, errore imprevisto durante la procedura", e);
                _translations = new ConcurrentDictionary<string, string>();
                _translationsAvailability = TranslationsAvailabilities.NotAvailables;
                return;
            }


        }

        /// <summary>
        /// Esegue la traduzione di un oggetto del tipo ITranslationItem
        /// </summary>
        /// <param name="item">Elemento da tradurre</param>
        /// <param name="stringParameters">Parametri</param>
        /// <returns></returns>
        public string Translate(ITranslationItem item, params string[] stringParameters)
        {
            // A missing translation or an empty value falls back to the item's own text, which is
            // then used as the format string.
            if (item == null)
            {
                return string.Empty;
            }

           


            string retVal = null;

            if (_translations.ContainsKey(item.Value))
            {
                _translations.TryGetValue(item.Value, out retVal);
            }

            if (retVal.IsEmpty())
            {
                retVal = item.Value;
            }

            try
            {
                return string.Format(retVal, stringParameters);
            }
            catch (Exception e)
            {
                _logs.AppendError("Servizio traduzione - esecuzione traduzione, errore imprevisto durante la procedura", e);
                return retVal;
            }
        }

        /// <summary>
        /// Esegue la traduzione della chiave indicata
        /// </summary>
        /// <param name="key">Chiave da tradurre</param>
        /// <param name="stringParameters">Parametri</param>
        /// <returns></returns>
        public string Translate(string key, params string[] stringParameters)
        {
            try
            {
              

                // While translations are not available, the key itself is formatted; a null key
                // becomes empty.
                if (this._translationsAvailability != TranslationsAvailabilities.Availables)
                {
                    return string.Format(key.NotNull(string.Empty),stringParameters);
                }

                if (key.IsEmpty())
                {
                    return string.Empty;
                }
                string retVal = key;

                // A stored empty value means the key is known but untranslated, so the key text is
                // used.
                if (this._translations.ContainsKey(key))
                {
                    var translation = string.Empty;
                    this._translations.TryGetValue(key, out translation);
                    if (translation.IsEmpty() == false)
                    {
                        retVal = translation;
                    }
                    

                    
                }
                else if (this._autoCreateMissingTranslations && this._dataSource.TryCreateTranslationKey(key))
                {
                    this._translations.TryAdd(key, string.Empty);
                }

                return string.Format(retVal, stringParameters);
                
            }
            catch (Exception e)
            {
                _logs.AppendError("Servizio traduzione - esecuzione traduzione, errore imprevisto durante la procedura", e);
                return key;
            }
          
        }
    }
}
