using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a style sheet loaded from a CSS file
    /// </summary>
    public class CssFileInfo : CssSheet
    {
        /// <summary>
        /// Null for sheets not loaded from a file; the path properties below then return empty
        /// strings.
        /// </summary>
        private FileInfo _fi;

        /// <summary>
        /// Get the full path of the CSS file
        /// </summary>
        public string FullPath
        {
            get
            {
                if (this._fi != null)
                    return this._fi.FullName;
                return string.Empty;
            }
        }
        /// <summary>
        /// Get the name of the CSS file
        /// </summary>
        public string FileName
        {
            get
            {
                if (this._fi != null)
                    return this._fi.Name;
                return string.Empty;
            }
        }
        /// <summary>
        /// Get the extension of the CSS file
        /// </summary>
        public string Extension
        {
            get
            {
                if (this._fi != null)
                    return this._fi.Extension;
                return string.Empty;
            }
        }
        /// <summary>
        /// Get the directory containing the CSS file
        /// </summary>
        public string DirectoryPath
        {
            get
            {
                if (this._fi != null)
                    return this._fi.DirectoryName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Starts with no file and four empty selector dictionaries.
        /// </summary>
        private CssFileInfo()
        {
            this._fi = null;
            this.SetClassSelectors(new Dictionary<string, CssSelector>());
            this.SetIdSelectors(new Dictionary<string, CssSelector>());
            this.SetTypeSelectors(new Dictionary<string, CssSelector>());
            this.SetInsideSelectors(new Dictionary<string, CssSelector>());
        }

        /// <summary>
        /// Load the style sheet from the given CSS file
        /// </summary>
        /// <param name="filePath">The path of the CSS file</param>
        public CssFileInfo(string filePath)
        {
            // FileInfo is built before the try, so an invalid path argument raises its own
            // exception instead of CssParsingFileException.
            this._fi = new FileInfo(filePath);
            try
            {
                // The file is always read as UTF-8.
                string content = File.ReadAllText(filePath, Encoding.UTF8);
                CssSerializationService service = new CssSerializationService();
                CssSheet sheet = service.DeserializeFragment(content);
                this.SetClassSelectors(sheet.ClassSelectors);
                this.SetTypeSelectors(sheet.TypeSelectors);
                this.SetIdSelectors(sheet.IdSelectors);
                this.SetInsideSelectors(sheet.InsideSelectors);
                // Parse errors collected by the service are kept on the sheet rather than thrown.
                this.SetCssSerializationErrors(service.CssSerializationErrors);
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing the file surfaces as
                // CssParsingFileException.
                throw new CssParsingFileException(ex);
            }
        }

        /// <summary>
        /// Create a new empty CSS file resource
        /// </summary>
        /// <returns></returns>
        public static new CssFileInfo Empty()
        {
            // Hides CssSheet.Empty so the result is a CssFileInfo with no file behind it.
            CssFileInfo fileInfo = new CssFileInfo();
            fileInfo.SetClassSelectors(new Dictionary<string, CssSelector>());
            fileInfo.SetIdSelectors(new Dictionary<string, CssSelector>());
            fileInfo.SetTypeSelectors(new Dictionary<string, CssSelector>());
            return fileInfo;
        }
    }
}
