/*
 * Keeps the contents of an INI file in memory as two sets of case-insensitive dictionaries:
 * top-level keys that come before any section header, and one key/value map per section. The file
 * is read lazily. GetValue, SetValue and Save each call LoadIfNotLoaded first, which runs Load,
 * and Load hands the file's lines to Parse to fill the dictionaries. SetValue changes only memory.
 * Save writes the whole content back, top-level keys first and then each section, replacing the
 * file. Comment lines are dropped by Parse, so Save does not write them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Braranex.SDK.Configuration
{
    /// <summary>
    /// Provider di applicazione per la gestione dei dati di un file INI
    /// </summary>

    public class IniFile
    {

        /// <summary>
        /// Set while Load runs. Load returns at once and LoadIfNotLoaded skips loading while it is
        /// true, so a nested load cannot start.
        /// </summary>
        private bool _LoadingInProgress;
        /// <summary>
        /// True after a load that either parsed the file or found it missing; false before the
        /// first load and after a load that threw.
        /// </summary>
        private bool _Loaded;
        private string _IniFilePath;

        /// <summary>
        /// Read only by Parse, when a key line holds a ';' that follows white space.
        /// </summary>
        IniFileInitializationSettings settings;

        public IniFile(string IniFilePath, IniFileInitializationSettings settings)
        {
            this._IniFilePath = IniFilePath;
            // Both dictionaries compare names case-insensitively under the current culture, so
            // "[Main]" and "[MAIN]" are one section and "Port" and "port" are one key. Section
            // maps made by AddSection compare the same way.
            Sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);
            Keys = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            this.settings = settings;
        }


        public bool Loaded
        {
            get { return this._Loaded; }
        }

        public string IniFilePath
        {
            get
            {
                return _IniFilePath;
            }
        }


        private Dictionary<string, Dictionary<string, string>> Sections;

        private Dictionary<string, string> Keys;


        public virtual void Load()
        {
            if (this._LoadingInProgress)
            {
                return;
            }
            try
            {
                this._LoadingInProgress = true;
                this._Loaded = false;
                // A missing file counts as an empty one: the load is marked done, reads return
                // their defaults, and Save can create the file later.
                if (File.Exists(this._IniFilePath) == false)
                {
                    this._Loaded = true;
                    return;
                }
                // Parse adds to the dictionaries without clearing them. Calling Load again
                // therefore merges the file over memory: keys found in the file take its values,
                // and keys set only in memory remain.
                this.Parse(File.ReadAllLines(this._IniFilePath));
                this._Loaded = true;
                return;
            }
            catch (Exception e)
            {
                // Every failure, including InvalidInputException from Parse or an IO error,
                // reaches the caller as a plain Exception with the original failure as
                // InnerException.
                throw new Exception("Ini file loading failed due to the following error:\n" + e.Message, e);
            }
            finally
            {
                this._LoadingInProgress = false;
            }

        }



        /// <summary>
        ///  Restituisce un valore da Sezione e Chiave
        /// </summary>
        public string GetValue(string section, string key, string defaultValue)
        {

            // A null or empty section means the top-level keys, the ones written before the first
            // header.
            if (string.IsNullOrEmpty(section)) { return GetValue(key, defaultValue); }

            LoadIfNotLoaded();

            // An unknown section returns defaultValue without being created, unlike in SetValue.
            if (!Sections.ContainsKey(section)) { return defaultValue; }

            var sectionKeys = Sections[section];


            if (sectionKeys != null)
            {
                if (sectionKeys.ContainsKey(key))
                {
                    return sectionKeys[key];
                }
                else
                {
                    return defaultValue;
                }
            }
            else { return defaultValue; }

        }

        /// <summary>
        /// Restituisce un valore dalla chiave
        /// </summary>
        public string GetValue(string key, string defaultValue)
        {

            LoadIfNotLoaded();

            if (this.Keys.ContainsKey(key))
            {
                return Keys[key];
            }

            return defaultValue;
        }

        /// <summary>
        /// Loads the file on first use. After a failed load the next use tries again.
        /// </summary>
        private void LoadIfNotLoaded()
        {
            if (_LoadingInProgress == false && _Loaded == false)
            {
                Load();
            }
        }

        private bool KeyExists(string key)
        {
            return this.Sections.ContainsKey(key);
        }

        private bool KeyExists(string section, string key)
        {
            var sectionKeys = this.Sections[section];

            return (sectionKeys != null) && sectionKeys.ContainsKey(key);
        }

        /// <summary>
        /// Lines are read in order. currentSection stays null until the first header, so earlier
        /// "key=value" lines go to Keys and later ones go to the most recent header. Blank lines,
        /// lines whose first non-white character is ';', and lines with no '=' are skipped.
        /// </summary>
        private void Parse(string[] lines)
        {
            if (lines == null) { return; }

            Dictionary<string, string> currentSection = null;

            for (int i = 0; i <= lines.GetUpperBound(0); i++)
            {
                if (lines[i] != null && lines[i].Trim().Length != 0)
                {
                    int delimiterIndex;

                    int startIndex = 0;
                    while ((lines[i].Length > startIndex) && char.IsWhiteSpace(lines[i], startIndex))
                    {
                        startIndex++;
                    }

                    if (((lines[i].Length > startIndex) && (lines[i][startIndex] != ';')))
                    {
                        if (lines[i][startIndex] == '[')
                        {
                            // The first ']' closes the header, and the trimmed text between the
                            // brackets is the name. For "[a]b]" the name is "a", and the "b]" that
                            // follows makes the line fail.
                            delimiterIndex = lines[i].IndexOf(']', startIndex);
                            if (delimiterIndex == -1)
                            {
                                throw new InvalidInputException();
                            }

                            string key = lines[i].Substring(startIndex + 1, delimiterIndex - startIndex - 1).Trim();
                            // A header that repeats an earlier one reopens that section, so the
                            // new keys merge with the earlier ones.
                            if (!this.Sections.ContainsKey(key))
                            {
                                this.AddSection(key);
                            }

                            currentSection = this.Sections[key];

                            // After ']' only white space or a ';' comment may follow: "[Main] ;
                            // note" is accepted, while "[Main] x" throws.
                            do
                            {
                                delimiterIndex++;
                            }
                            while ((lines[i].Length > delimiterIndex) && char.IsWhiteSpace(lines[i], delimiterIndex));

                            if ((lines[i].Length > delimiterIndex) && (lines[i][delimiterIndex] != ';'))
                            {
                                throw new InvalidInputException();
                            }
                        }
                        else
                        {
                            delimiterIndex = lines[i].IndexOf('=', startIndex);
                            if (delimiterIndex != -1)
                            {
                                // Everything before the first '=' is the key, so "a=b=c" gives key
                                // "a" and value "b=c". An empty key, as in "=x", is stored too.
                                string key = lines[i].Substring(startIndex, delimiterIndex - startIndex).Trim();

                                
                                string value;
                                // Unless inline comments are ignored, the value ends at the first
                                // ';' after '=' that follows a white space. For "a = b ; c" the
                                // value is "b", for "a = b;c" it is "b;c". startIndex is reused for
                                // that position.
                                startIndex = delimiterIndex;
                                while ((startIndex = lines[i].IndexOf(';', startIndex + 1)) != -1 && !char.IsWhiteSpace(lines[i], startIndex - 1)) { }
                                if ((startIndex != -1) && !this.settings.IgnoreInlineComments)
                                {
                                    value = lines[i].Substring(delimiterIndex + 1, startIndex - (delimiterIndex + 1)).Trim();
                                   
                                }
                                else
                                {
                                    value = lines[i].Substring(delimiterIndex + 1).Trim();
                                    
                                }

                                // A key repeated in the same scope keeps its last value, because
                                // the indexer overwrites.
                                if (currentSection != null)
                                {
                                    currentSection[key] = value;
                                }
                                else
                                {
                                    this.Keys[key] = value;
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Salva..
        /// </summary>
        public void Save()
        {
            LoadIfNotLoaded();

            StringBuilder sb = new StringBuilder();


            // Output is the top-level keys, then each section with a blank line before its header
            // whenever anything precedes it. For Keys {a=1} and section Main {b=2} the text is
            // "a=1", a blank line, "[Main]", "b=2". Entries are written as key=value with no
            // spaces, in the dictionaries' enumeration order.
            foreach (KeyValuePair<string, string> entry in this.Keys)
                sb.AppendFormat("{0}={1}", entry.Key, entry.Value).AppendLine();

            foreach (KeyValuePair<string, Dictionary<string, string>> section in this.Sections)
            {
                if (sb.Length > 0)
                    sb.AppendLine();

                sb.AppendFormat("[{0}]", section.Key).AppendLine();

                foreach (KeyValuePair<string, string> entry in section.Value)
                    sb.AppendFormat("{0}={1}", entry.Key, entry.Value).AppendLine();
            }

            // The file is replaced by the in-memory content, so comments and any lines Parse
            // skipped are lost.
            if (File.Exists(this._IniFilePath)) { File.Delete(this._IniFilePath); }

            File.WriteAllText(this._IniFilePath, sb.ToString());
        }
        public void SetValue(string section, string key, string value)
        {
            // The file is loaded first, so Save keeps the entries already on disk.
            LoadIfNotLoaded();

            // A section that is not yet present is created before the key is stored.
            if (!this.Sections.ContainsKey(section))
            {
                this.AddSection(section);
            }

            Dictionary<string, string> sectionKeys = this.Sections[section];

            if (sectionKeys != null)
            {
                sectionKeys[key] = value;
            }


        }

        /// <summary>
        /// Set value
        /// </summary>
        public void SetValue(string key, string value)
        {
            LoadIfNotLoaded();

            // Stored as a top-level key, which Save writes before the first section header.
            this.Keys[key] = value;
        }

        private void AddSection(string section)
        {
            // Replaces any existing map for the name with an empty one, which is why both callers
            // check ContainsKey first.
            this.Sections[section] = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Thrown by Parse for a header with no ']' or with anything but a comment after it. Load
        /// rethrows it wrapped.
        /// </summary>
        public class InvalidInputException : Exception
        {
            public InvalidInputException() { }
        }

        public class IniFileInitializationSettings
        {
            /// <summary>
            /// Leaves IgnoreInlineComments false, so a ';' after white space on a key line starts a
            /// comment.
            /// </summary>
            public IniFileInitializationSettings() { }

            public IniFileInitializationSettings(bool ignoreInlineComments)
            {
                this.IgnoreInlineComments = ignoreInlineComments;
            }

            /// <summary>
            /// When true, Parse keeps everything after '=' as the value, so "a = b ; c" reads as "b
            /// ; c".
            /// </summary>
            public bool IgnoreInlineComments { get; set; }
        }
    }
}
