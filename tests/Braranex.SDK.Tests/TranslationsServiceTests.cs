/*
 * Checks the translation service against an in-memory source holding Italian and English strings,
 * with Italian as the starting language. The tests cover lookup with format parameters, falling
 * back to the key, creating missing keys once, formatting the bare keys when the source is
 * unavailable, and reloading a language only on request.
 */
using System.Collections.Generic;
using Braranex.SDK.Translations;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class TranslationsServiceTests
    {
        class TestDataSource : ITranslationsDataSource
        {
            /// <summary>
            /// Read by CheckDataSourceAvailability; setting it to false makes the service report
            /// NotAvailables.
            /// </summary>
            public bool Available = true;
            public List<string> CreatedKeys = new List<string>();
            /// <summary>
            /// Known maps to an empty string, and the test expects the key itself back, so an empty
            /// translation counts as missing.
            /// </summary>
            public Dictionary<string, Dictionary<string, string>> Languages = new Dictionary<string, Dictionary<string, string>>
            {
                { "it", new Dictionary<string, string> { { "Hello {0}", "Ciao {0}" }, { "Known", "" } } },
                { "en", new Dictionary<string, string> { { "Hello {0}", "Hi {0}" } } }
            };

            public bool CheckDataSourceAvailability() { return Available; }
            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a language code that is not
            /// listed.
            /// </summary>
            public IDictionary<string, string> GetTranslations(string languageCode) { return Languages[languageCode]; }
            /// <summary>
            /// Records every requested key, so a test can count creation calls; nothing is added to
            /// Languages.
            /// </summary>
            public bool TryCreateTranslationKey(string key) { CreatedKeys.Add(key); return true; }
        }

        class TestTranslationsService : TranslationsService
        {
            /// <summary>
            /// Passes null as the first base argument and it as the initial language.
            /// </summary>
            public TestTranslationsService(ITranslationsDataSource dataSource, bool autoCreate)
                : base(null, dataSource, "it", autoCreate) { }
        }

        class Item : ITranslationItem
        {
            public string Value { get; set; }
        }

        [Fact]
        public void TranslatesWithParametersAndFallsBackToTheKey()
        {
            var service = new TestTranslationsService(new TestDataSource(), false);
            Assert.Equal(TranslationsService.TranslationsAvailabilities.Availables, service.TranslationsAvailability);
            Assert.Equal("Ciao Anna", service.Translate("Hello {0}", "Anna"));
            // A missing key is still run through the format parameters, giving Missing Anna.
            Assert.Equal("Missing Anna", service.Translate("Missing {0}", "Anna"));
            Assert.Equal("Known", service.Translate("Known"));
            // A null key gives an empty string rather than null or an exception.
            Assert.Equal(string.Empty, service.Translate((string)null));
        }

        [Fact]
        public void AutoCreationCreatesAMissingKeyOnce()
        {
            var source = new TestDataSource();
            var service = new TestTranslationsService(source, true);
            Assert.Equal("New", service.Translate("New"));
            Assert.Equal("New", service.Translate("New"));
            // Only one creation call is expected for two lookups, so the service must remember the
            // key after the first one.
            Assert.Equal(new[] { "New" }, source.CreatedKeys);
        }

        [Fact]
        public void UnavailableSourceFormatsTheKeys()
        {
            var service = new TestTranslationsService(new TestDataSource { Available = false }, true);
            Assert.Equal(TranslationsService.TranslationsAvailabilities.NotAvailables, service.TranslationsAvailability);
            // With the source unavailable the key is formatted directly, and auto-creation is not
            // expected to make the lookup fail.
            Assert.Equal("Hello Anna", service.Translate("Hello {0}", "Anna"));
        }

        [Fact]
        public void ChangeActiveLanguageReloads()
        {
            var source = new TestDataSource();
            var service = new TestTranslationsService(source, false);
            service.ChangeActiveLanguage("en", false);
            Assert.Equal("en", service.ActiveLanguage);
            Assert.Equal("Hi Anna", service.Translate("Hello {0}", "Anna"));

            source.Languages["en"]["Hello {0}"] = "Hey {0}";
            // EN is treated as the same language as en, and without reload the cached Hi is kept
            // even though the source now holds Hey.
            service.ChangeActiveLanguage("EN", false);
            Assert.Equal("Hi Anna", service.Translate("Hello {0}", "Anna"));
            // Passing true for reload fetches the language again, so the changed entry Hey is
            // used.
            service.ChangeActiveLanguage("en", true);
            Assert.Equal("Hey Anna", service.Translate("Hello {0}", "Anna"));
        }

        [Fact]
        public void TranslatesItems()
        {
            var service = new TestTranslationsService(new TestDataSource(), false);
            Assert.Equal("Ciao Anna", service.Translate(new Item { Value = "Hello {0}" }, "Anna"));
            Assert.Equal("Other Anna", service.Translate(new Item { Value = "Other {0}" }, "Anna"));
            // A null item also gives an empty string.
            Assert.Equal(string.Empty, service.Translate((ITranslationItem)null));
        }
    }
}
