using System;

namespace Braranex.SDK.Html
{
    /// <summary>
    /// Ways to convert line breaks to html.
    /// </summary>
    public enum HtmlLineBreakConvertionTypes
    {
        /// <summary>
        /// Picks whether paragraph tags, line-break tags or both represent line breaks.
        /// </summary>
        UseParagraphAndLineBreakTags = 0,
        UseLineBreakTagOnly = 1,
        UseParagraphOnly = 2
    }

    /// <summary>
    /// Html text formatting tags.
    /// </summary>
    [Flags]
    public enum HtmlTextFormattingTagTypes
    {
        /// <summary>
        /// Flags combine; for example Bold | Underline is 5. Regular is the empty set.
        /// </summary>
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strike = 8,
        Center = 16
    }
}
