/*
 * Turns CSS text into a CssSheet. DeserializeFragment strips comments, cuts the text into rules at
 * braces, and builds a selector for each comma-separated selector text. It fills each selector
 * through FillSelector, which splits the declarations and sends each one to ApplyDeclaration.
 * ApplyDeclaration routes a property to a value parser (colour, size, coordinate, url, gradient or
 * enum keyword) and stores only non-null results through Set, creating a style group on the
 * selector only when one of its values is written. Errors are appended to a single list held by
 * the service instance, which each returned sheet receives as a copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Reads CSS text into style sheets and selectors. A declaration that cannot be read is left
    /// unset and its error is collected in CssSerializationErrors instead of being thrown.
    /// </summary>
    public class CssSerializationService
    {
        #region Fields
        /// <summary>
        /// Non-greedy and Singleline, so a comment may span lines, and two comments on one line are
        /// removed separately rather than together with the text between them.
        /// </summary>
        static readonly Regex Comment = new Regex(@"/\*.*?\*/", RegexOptions.Singleline);
        /// <summary>
        /// Letters, digits, '_' and '-', starting with a letter or '_' after at most one '-':
        /// 'main-box' and '-x' pass, '2col' does not.
        /// </summary>
        static readonly Regex Identifier = new Regex(@"^-?[_a-zA-Z][_a-zA-Z0-9-]*$");
        /// <summary>
        /// Only a mark at the very end counts, in any case and with spaces allowed after '!': 'red
        /// ! IMPORTANT' is important.
        /// </summary>
        static readonly Regex ImportantMark = new Regex(@"!\s*important\s*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is the signed number ('-1.5', '.5' or '3.') and group 2 is the unit.
        /// </summary>
        static readonly Regex SizePattern = new Regex(@"^(-?(?:\d+(?:\.\d*)?|\.\d+))(px|%)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Points take no sign, and this is the only form font-size accepts.
        /// </summary>
        static readonly Regex PointsPattern = new Regex(@"^(\d+(?:\.\d*)?|\.\d+)pt$", RegexOptions.IgnoreCase);
        static readonly Regex HexColor = new Regex(@"^#([0-9a-fA-F]{3}|[0-9a-fA-F]{6})$");
        /// <summary>
        /// One to three digits per component, so negative or four-digit values never match; values
        /// above 255 are rejected after matching.
        /// </summary>
        static readonly Regex RgbColor = new Regex(@"^rgb\(\s*(\d{1,3})\s*,\s*(\d{1,3})\s*,\s*(\d{1,3})\s*\)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is an optional quote that the backreference requires again at the end; group 2
        /// is the address.
        /// </summary>
        static readonly Regex UrlPattern = new Regex(@"^url\(\s*(['""]?)(.*?)\1\s*\)$", RegexOptions.IgnoreCase);
        static readonly Regex GradientPattern = new Regex(@"^(linear|radial)-gradient\((.*)\)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Always matches: group 1 is the colour text, taken lazily, and groups 2 and 3 are an
        /// optional trailing offset and its unit, as in 'blue 80%'.
        /// </summary>
        static readonly Regex GradientStop = new Regex(@"^(.*?)(?:\s+(-?\d+(?:\.\d+)?)(px|%))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Group 1 is the property family, group 2 an optional side and group 3 an optional part:
        /// 'border-top-width' gives border, top and width.
        /// </summary>
        static readonly Regex SidesProperty = new Regex(@"^(margin|padding|border)(?:-(top|right|bottom|left))?(?:-(style|color|width))?$");

        /// <summary>
        /// Shared by every call on this instance and never cleared, so a later sheet also carries
        /// errors from earlier calls.
        /// </summary>
        List<Exception> _cssSerializationErrors = new List<Exception>();
        #endregion

        #region Public Properties
        /// <summary>
        /// Get the errors met so far; never null
        /// </summary>
        public Exception[] CssSerializationErrors
        {
            // ToArray hands out a copy, so callers cannot change the collected list.
            get { return this._cssSerializationErrors.ToArray(); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Read a whole CSS text into a style sheet. A selector that comes again is merged, the
        /// later rule over the earlier; selectors of unknown form are skipped.
        /// </summary>
        /// <param name="content">The CSS text</param>
        public CssSheet DeserializeFragment(string content)
        {
            CssSheet sheet = CssSheet.Empty();
            // Comments are removed first, so braces, commas or semicolons inside them cannot cut
            // rules or declarations.
            string css = Comment.Replace(content.NotNull(), string.Empty);
            int position = 0;
            int open;
            // Each pass reads one rule, whose selector text runs from the end of the previous rule
            // to this '{'. Text after the last '{' that has no rule is ignored.
            while ((open = css.IndexOf('{', position)) >= 0)
            {
                string selectors = css.Substring(position, open - position);
                int close = css.IndexOf('}', open + 1);
                int nextOpen = css.IndexOf('{', open + 1);
                int end = close;
                // A rule is unclosed when no '}' follows, or when another '{' comes before its
                // '}'.
                if (close < 0 || (nextOpen >= 0 && nextOpen < close))
                {
                    // The rule is not closed: its declarations end at the last ';' before the
                    // next rule, and the next rule's selectors start after it.
                    end = nextOpen < 0 ? css.Length : css.LastIndexOf(';', nextOpen - 1, nextOpen - open - 1);
                    // When no ';' stands before the next '{', the unclosed rule gets no
                    // declarations at all.
                    end = end < 0 ? open + 1 : end;
                    this._cssSerializationErrors.Add(new CssParsingFileException(
                        string.Format("Selector '{0}': missing '}}'", selectors.Trim())));
                }
                string declarations = css.Substring(open + 1, end - open - 1);
                // Math.Min stops position from going past the text when end is css.Length, which
                // ends the loop.
                position = Math.Min(end + 1, css.Length);

                // 'h1, .note' gives two selectors, each parsed from the same declarations, so a
                // bad declaration is recorded once per selector.
                foreach (string text in selectors.Split(','))
                {
                    CssSelector selector = CreateSelector(text);
                    // Unknown forms, empty selector text included, are dropped without an error.
                    if (selector.SelectorType == SelectorTypes.UnknownSelector)
                        continue;
                    FillSelector(selector, declarations);
                    Dictionary<string, CssSelector> known = SelectorsOf(sheet, selector.SelectorType);
                    CssSelector earlier;
                    // In a repeat, the later rule is the merge source, so its values win unless
                    // only the earlier one is important; the merged selector then replaces the
                    // stored entry.
                    if (known.TryGetValue(selector.SelectorName, out earlier))
                        known[selector.SelectorName] = selector.MergeStyle(earlier);
                    else
                        sheet.AddSelector(selector);
                }
            }
            sheet.SetCssSerializationErrors(this.CssSerializationErrors);
            return sheet;
        }

        /// <summary>
        /// Build a selector of the given type and name from a declaration list such as
        /// "color: red; margin: 2px".
        /// </summary>
        public T GetSelectorFromRaw<T>(SelectorTypes selectorType, string name, string raw) where T : CssSelector
        {
            // T needs a public constructor taking a SelectorTypes and a string, or
            // Activator.CreateInstance throws.
            T selector = (T)Activator.CreateInstance(typeof(T), selectorType, name);
            // Read errors go to CssSerializationErrors, not into the returned selector.
            FillSelector(selector, raw.NotNull());
            return selector;
        }
        #endregion

        #region Selectors
        static CssSelector CreateSelector(string text)
        {
            // Runs of whitespace collapse to one space, so 'div   .note' becomes 'div .note',
            // which is also the stored name.
            string name = Regex.Replace(text.Trim(), @"\s+", " ");
            string[] parts = name.Split(' ');
            if (parts.Length == 1)
                return CreateSimpleSelector(name);

            CssSelector parent = CreateSimpleSelector(parts[0]);
            CssSelector child = CreateSimpleSelector(parts[parts.Length - 1]);
            // Only two-part descendant selectors are read. Three parts, or an unreadable part,
            // give an Unknown selector that the caller skips.
            if (parts.Length > 2 || parent.SelectorType == SelectorTypes.UnknownSelector ||
                child.SelectorType == SelectorTypes.UnknownSelector)
                return new CssSelector(SelectorTypes.UnknownSelector, name);

            // 'div .note' gives a parent TypeSelector 'div' and a child ClassSelector 'note' under
            // the full name.
            CssInsideSelector inside = new CssInsideSelector(SelectorTypes.InsideSelector, name);
            inside.SetParentSelectorType(parent.SelectorType);
            inside.SetParentSelectorName(parent.SelectorName);
            inside.SetChildSelectorType(child.SelectorType);
            inside.SetChildSelectorName(child.SelectorName);
            return inside;
        }

        static CssSelector CreateSimpleSelector(string text)
        {
            // The prefix is dropped from the stored name. Forms such as '#2a', 'a:hover' or 'a>b'
            // fail the identifier test and end as Unknown.
            if (text.StartsWith(".") && Identifier.IsMatch(text.Substring(1)))
                return new CssSelector(SelectorTypes.ClassSelector, text.Substring(1));
            if (text.StartsWith("#") && Identifier.IsMatch(text.Substring(1)))
                return new CssSelector(SelectorTypes.IdSelector, text.Substring(1));
            if (Identifier.IsMatch(text))
                return new CssSelector(SelectorTypes.TypeSelector, text);
            return new CssSelector(SelectorTypes.UnknownSelector, text);
        }

        static Dictionary<string, CssSelector> SelectorsOf(CssSheet sheet, SelectorTypes selectorType)
        {
            // Any type without a case of its own, TypeSelector included, is looked up in
            // TypeSelectors.
            switch (selectorType)
            {
                case SelectorTypes.ClassSelector:
                    return sheet.ClassSelectors;
                case SelectorTypes.IdSelector:
                    return sheet.IdSelectors;
                case SelectorTypes.InsideSelector:
                    return sheet.InsideSelectors;
                default:
                    return sheet.TypeSelectors;
            }
        }
        #endregion

        #region Declarations
        void FillSelector(CssSelector selector, string declarations)
        {
            foreach (string declaration in declarations.Split(';'))
            {
                // Blank pieces, such as the one after a trailing ';', are skipped silently.
                if (declaration.Trim().Length == 0)
                    continue;
                // Only the first ':' separates, so 'background-image: url(a:b)' keeps 'url(a:b)'
                // whole as the value.
                int colon = declaration.IndexOf(':');
                if (colon < 0)
                {
                    this._cssSerializationErrors.Add(new CssParsingFileException(
                        string.Format("Selector '{0}': missing ':' in '{1}'", selector.SelectorName, declaration.Trim())));
                    continue;
                }
                // Only the property name is lower-cased; the value keeps its case, and Keyword and
                // the unit patterns ignore case on their own.
                string property = declaration.Substring(0, colon).Trim().ToLowerInvariant();
                string value = declaration.Substring(colon + 1).Trim();
                bool important = ImportantMark.IsMatch(value);
                // The mark is stripped before parsing, so 'red !important' is read as 'red' with
                // important set.
                value = ImportantMark.Replace(value, string.Empty).Trim();
                if (!ApplyDeclaration(selector, property, value, important))
                {
                    this._cssSerializationErrors.Add(new CssParsingFileException(
                        string.Format("Selector '{0}': cannot read the value '{1}' of the property '{2}'",
                            selector.SelectorName, value, property)));
                }
            }
        }

        /// <summary>
        /// Sets the value of one declaration. Returns false when a known property has a value that
        /// cannot be read; an unknown property is skipped and gives true.
        /// </summary>
        static bool ApplyDeclaration(CssSelector s, string property, string value, bool important)
        {
            switch (property)
            {
                case "color":
                    // Set writes only a non-null parse result and reports whether it did, and that
                    // report becomes this method's result.
                    return Set(ParseColor(value, important), v => s.Color = v);
                case "background-color":
                    return Set(ParseColor(value, important), v => Background(s).Color = v);
                case "background-image":
                    // A url is tried first; a value that is neither a url nor a gradient returns
                    // false.
                    if (Set(ParseUrl(value, important), v => Background(s).Image = v))
                        return true;
                    return Set(ParseGradient(value, important), v => Background(s).Gradient = v);
                case "background":
                    return SetBackground(s, value, important);
                case "border-radius":
                    return Set(ParseSize(value, important), v => Border(s).Radius = v);
                case "font-family":
                    // Commas inside parentheses do not split, and quotes around each name are
                    // removed, so '"My Font", serif' gives My Font and serif. A name left empty
                    // after trimming, as in '"", serif', rejects the whole list.
                    string[] families = SplitTopLevel(value, c => c == ',').Select(f => f.Trim('"', '\'').Trim()).ToArray();
                    return Set(families.Length > 0 && families.All(f => f.Length > 0) ? new CssStringArrayValue(families, important) : null,
                        v => Font(s).Family = v);
                case "font-size":
                    // Only point sizes are read: '12pt' gives 12, while '12px' is an error.
                    Match points = PointsPattern.Match(value);
                    return Set(points.Success ? new CssFloatValue(ParseFloat(points.Groups[1].Value), important) : null,
                        v => Font(s).SizeInPoints = v);
                case "font-weight":
                    // The struct overload of Set receives the enum member, and the lambda wraps it
                    // with the important flag.
                    return Set(Keyword<FontWheight>(value), v => Font(s).Weight = new CssFontWheightValue(v, important));
                case "font-style":
                    return Set(Keyword<FontStyles>(value), v => Font(s).Style = new CssFontStyleValue(v, important));
                case "line-height":
                    return Set(ParseSize(value, important), v => Line(s).Height = v);
                case "display":
                    return Set(Keyword<DisplayTypes>(value), v => s.Display = new CssDisplayValue(v, important));
                case "position":
                    return Set(Keyword<CssItemPositions>(value), v => s.Position = new CssItemPositionValue(v, important));
                case "top":
                    // Pixels only, '0' included; percentages and auto are errors.
                    return Set(ParseCoordinate(value, important), v => s.Top = v);
                case "left":
                    return Set(ParseCoordinate(value, important), v => s.Left = v);
                case "width":
                    return Set(ParseSize(value, important), v => s.Width = v);
                case "height":
                    return Set(ParseSize(value, important), v => s.Height = v);
            }

            // Properties the switch did not handle end up here. Anything other than margin,
            // padding or border with their suffixes is unknown and counts as read.
            Match sides = SidesProperty.Match(property);
            if (!sides.Success)
                return true;
            string side = sides.Groups[2].Value;
            // Family and part are joined, so 'border-top-color' becomes 'bordercolor' with side
            // 'top'. A mix such as 'margin-color' matches no case and is ignored.
            switch (sides.Groups[1].Value + sides.Groups[3].Value)
            {
                case "margin":
                    return SetSides(value, side, v => ParseSize(v, important),
                        v => Margin(s).Top = v, v => Margin(s).Right = v, v => Margin(s).Bottom = v, v => Margin(s).Left = v);
                case "padding":
                    return SetSides(value, side, v => ParseSize(v, important),
                        v => Padding(s).Top = v, v => Padding(s).Right = v, v => Padding(s).Bottom = v, v => Padding(s).Left = v);
                case "borderstyle":
                    // The sections of the border are written in place, so a new border must
                    // already hold all four.
                    return SetSides(value, side, v => ParseBorderStyle(v, important),
                        v => Border(s).Top.Style = v, v => Border(s).Right.Style = v, v => Border(s).Bottom.Style = v, v => Border(s).Left.Style = v);
                case "bordercolor":
                    return SetSides(value, side, v => ParseColor(v, important),
                        v => Border(s).Top.Color = v, v => Border(s).Right.Color = v, v => Border(s).Bottom.Color = v, v => Border(s).Left.Color = v);
                case "borderwidth":
                    return SetSides(value, side, v => ParseSize(v, important),
                        v => Border(s).Top.Width = v, v => Border(s).Right.Width = v, v => Border(s).Bottom.Width = v, v => Border(s).Left.Width = v);
                case "border":
                    return SetBorder(s, side, value, important);
                default:
                    return true;
            }
        }

        /// <summary>
        /// "background" takes a gradient, or a colour and/or a url.
        /// </summary>
        static bool SetBackground(CssSelector s, string value, bool important)
        {
            // A gradient counts only as the whole value. 'linear-gradient(...) red' fails here and
            // is read token by token, where only the colour is taken.
            if (Set(ParseGradient(value, important), v => Background(s).Gradient = v))
                return true;
            CssImageValue image = null;
            CssColorValue color = null;
            // The first url and the first colour win, and other tokens such as 'no-repeat' are
            // ignored: 'red url(a.png) no-repeat' sets both.
            foreach (string token in SplitTopLevel(value, char.IsWhiteSpace))
            {
                image = image ?? ParseUrl(token, important);
                color = color ?? ParseColor(token, important);
            }
            if (image == null && color == null)
                return false;
            // Parts not given keep what the selector already had.
            Background(s).Image = image ?? Background(s).Image;
            Background(s).Color = color ?? Background(s).Color;
            return true;
        }

        /// <summary>
        /// "border" and "border-side" take "width style colour" in any order.
        /// </summary>
        static bool SetBorder(CssSelector s, string side, string value, bool important)
        {
            CssSizeValue width = null;
            CssBorderStyleValue style = null;
            CssColorValue color = null;
            string[] tokens = SplitTopLevel(value, char.IsWhiteSpace);
            foreach (string token in tokens)
            {
                // Width, style and colour may each appear once. A token that fits none of the
                // parts still missing, such as the second size in '1px 2px', fails the declaration
                // before anything is written.
                if (width == null && (width = ParseSize(token, important)) != null)
                    continue;
                if (style == null && (style = ParseBorderStyle(token, important)) != null)
                    continue;
                if (color == null && (color = ParseColor(token, important)) != null)
                    continue;
                return false;
            }
            // An empty value leaves the loop with nothing to reject, so it is refused here.
            if (tokens.Length == 0)
                return false;
            CssBorderSection[] sections = { Border(s).Top, Border(s).Right, Border(s).Bottom, Border(s).Left };
            // An empty side gives -1 and updates all four sections; 'border-left' updates only the
            // left one.
            int index = Array.IndexOf(new[] { "top", "right", "bottom", "left" }, side);
            foreach (CssBorderSection section in index < 0 ? sections : new[] { sections[index] })
            {
                // Parts not named keep the section's earlier value, so 'border: red' changes only
                // the colours.
                section.Width = width ?? section.Width;
                section.Style = style ?? section.Style;
                section.Color = color ?? section.Color;
            }
            return true;
        }

        /// <summary>
        /// A per-side property takes one value; the shorthand takes 1 to 4 values in CSS order:
        /// all; vertical horizontal; top horizontal bottom; top right bottom left.
        /// </summary>
        static bool SetSides<T>(string value, string side, Func<string, T> parse,
            Action<T> top, Action<T> right, Action<T> bottom, Action<T> left) where T : class
        {
            // Every value is parsed before any is set, so one unreadable value leaves all sides
            // unchanged.
            T[] values = SplitTopLevel(value, char.IsWhiteSpace).Select(parse).ToArray();
            // A side property takes exactly one value and the shorthand takes one to four; an
            // empty value fails.
            if (values.Length == 0 || values.Any(v => v == null) || values.Length > (side.Length == 0 ? 4 : 1))
                return false;
            switch (side)
            {
                case "top": top(values[0]); return true;
                case "right": right(values[0]); return true;
                case "bottom": bottom(values[0]); return true;
                case "left": left(values[0]); return true;
            }
            // Trace for '1px 2px 3px': top gets 1px, right 2px, bottom 3px, and left falls back to
            // index 1, which is 2px. A single value fills all four sides.
            top(values[0]);
            right(values[values.Length > 1 ? 1 : 0]);
            bottom(values[values.Length > 2 ? 2 : 0]);
            left(values[values.Length > 3 ? 3 : values.Length > 1 ? 1 : 0]);
            return true;
        }

        static bool Set<T>(T value, Action<T> setter) where T : class
        {
            if (value == null)
                return false;
            setter(value);
            return true;
        }

        static bool Set<T>(T? value, Action<T> setter) where T : struct
        {
            if (!value.HasValue)
                return false;
            setter(value.Value);
            return true;
        }

        /// <summary>
        /// Each group is created on first write, so a selector gets a group only when one of its
        /// values was read, and MergeStyle sees the rest as unset.
        /// </summary>
        static CssBackground Background(CssSelector s) { return s.Background ?? (s.Background = new CssBackground()); }
        static CssBorder Border(CssSelector s) { return s.Border ?? (s.Border = new CssBorder()); }
        static CssFont Font(CssSelector s) { return s.Font ?? (s.Font = new CssFont()); }
        static CssMargin Margin(CssSelector s) { return s.Margin ?? (s.Margin = new CssMargin()); }
        static CssPadding Padding(CssSelector s) { return s.Padding ?? (s.Padding = new CssPadding()); }
        static CssLine Line(CssSelector s) { return s.Line ?? (s.Line = new CssLine()); }
        #endregion

        #region Values
        /// <summary>
        /// A colour is a known name, #rgb, #rrggbb or rgb(r, g, b).
        /// </summary>
        static CssColorValue ParseColor(string value, bool important)
        {
            Match hex = HexColor.Match(value);
            if (hex.Success)
            {
                string digits = hex.Groups[1].Value;
                // Each digit of the short form is doubled: '#1f0' becomes '11ff00', giving 17, 255
                // and 0.
                if (digits.Length == 3)
                    digits = string.Concat(digits.Select(c => new string(c, 2)));
                return new CssColorValue(Convert.ToInt32(digits.Substring(0, 2), 16),
                    Convert.ToInt32(digits.Substring(2, 2), 16), Convert.ToInt32(digits.Substring(4, 2), 16), important);
            }
            Match rgb = RgbColor.Match(value);
            if (rgb.Success)
            {
                int[] components = new[] { 1, 2, 3 }.Select(i => int.Parse(rgb.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
                // A component above 255, as in rgb(300, 0, 0), rejects the colour.
                return components.All(c => c <= 255) ? new CssColorValue(components[0], components[1], components[2], important) : null;
            }
            // A named colour must be an identifier that System.Drawing knows, and it is stored by
            // name.
            if (Identifier.IsMatch(value) && System.Drawing.Color.FromName(value).IsKnownColor)
                return new CssColorValue(value, important);
            return null;
        }

        /// <summary>
        /// A size is auto, &lt;n&gt;px, &lt;n&gt;% or 0.
        /// </summary>
        static CssSizeValue ParseSize(string value, bool important)
        {
            if (value.Equals("auto", StringComparison.OrdinalIgnoreCase))
                return new CssSizeValue(SizeValueTypes.Auto, 0, important);
            // Only a plain '0' may leave out the unit; '5' and '0.0' return null.
            if (value == "0")
                return new CssSizeValue(SizeValueTypes.Pixel, 0, important);
            Match size = SizePattern.Match(value);
            if (!size.Success)
                return null;
            // '50%' gives Percentage 50 and '-1.5px' gives Pixel -1.5. The unit match ignores
            // case, and any unit other than '%' means pixels.
            return new CssSizeValue(size.Groups[2].Value == "%" ? SizeValueTypes.Percentage : SizeValueTypes.Pixel,
                ParseFloat(size.Groups[1].Value), important);
        }

        static CssBorderStyleValue ParseBorderStyle(string value, bool important)
        {
            BorderStyles? style = Keyword<BorderStyles>(value);
            return style.HasValue ? new CssBorderStyleValue(style.Value, important) : null;
        }

        static CssCoordinateValue ParseCoordinate(string value, bool important)
        {
            CssSizeValue size = ParseSize(value, important);
            // Only pixel sizes are kept, so 'auto' and '10%' are rejected.
            if (size == null || size.ValueType != SizeValueTypes.Pixel)
                return null;
            return new CssCoordinateValue { ValueType = CoordinateValueTypes.Pixel, Value = size.Value, Important = important };
        }

        static CssImageValue ParseUrl(string value, bool important)
        {
            Match url = UrlPattern.Match(value);
            if (!url.Success)
                return null;
            string address = url.Groups[2].Value.Trim();
            // The second argument is true when the address is not a well-formed absolute URI, as
            // for 'images/a.png'.
            return new CssImageValue(address, !Uri.IsWellFormedUriString(address, UriKind.Absolute), important);
        }

        /// <summary>
        /// linear-gradient(...) or radial-gradient(...): an optional "to side" picks the
        /// orientation, and the first and last colour stops become StartColor and EndColor.
        /// </summary>
        static CssGradientValue ParseGradient(string value, bool important)
        {
            Match gradient = GradientPattern.Match(value);
            if (!gradient.Success)
                return null;
            // Only top-level commas split, so 'rgb(0, 0, 0)' stays one argument.
            List<string> arguments = SplitTopLevel(gradient.Groups[2].Value, c => c == ',').ToList();
            GradientOrientations orientation = GradientOrientations.TopToBottom;
            // With no 'to' argument the orientation stays TopToBottom. Radial gradients take an
            // orientation the same way.
            if (arguments.Count > 0 && arguments[0].StartsWith("to ", StringComparison.OrdinalIgnoreCase))
            {
                switch (Regex.Replace(arguments[0], @"\s+", " ").ToLowerInvariant())
                {
                    case "to bottom": orientation = GradientOrientations.TopToBottom; break;
                    case "to top": orientation = GradientOrientations.BottomToTop; break;
                    case "to right": orientation = GradientOrientations.LeftToRight; break;
                    case "to left": orientation = GradientOrientations.RightToLeft; break;
                    // A two-word or unknown direction such as 'to top right' makes the gradient
                    // unreadable. An angle like '45deg' is instead read as a stop and fails as a
                    // colour.
                    default: return null;
                }
                arguments.RemoveAt(0);
            }
            // The first stop defaults to 0% and every later one to 100%; middle stops must parse
            // but are then dropped. 'linear-gradient(to right, red, blue 80%)' gives LeftToRight,
            // red at 0% and blue at 80%.
            CssGradientColorValue[] stops = arguments.Select((a, i) => ParseGradientStop(a, i == 0 ? 0 : 100, important)).ToArray();
            // At least two stops are required.
            if (stops.Length < 2 || stops.Any(stop => stop == null))
                return null;
            return new CssGradientValue
            {
                GradientType = gradient.Groups[1].Value.Equals("linear", StringComparison.OrdinalIgnoreCase) ? GradientsTypes.Linear : GradientsTypes.Radial,
                Orientation = orientation,
                StartColor = stops[0],
                EndColor = stops[stops.Length - 1],
                Important = important
            };
        }

        static CssGradientColorValue ParseGradientStop(string value, float defaultOffset, bool important)
        {
            Match stop = GradientStop.Match(value);
            CssColorValue color = ParseColor(stop.Groups[1].Value.Trim(), important);
            if (color == null)
                return null;
            // Without an offset the default is used as a percentage; any offset unit other than
            // '%' is read as pixels.
            if (!stop.Groups[2].Success)
                return new CssGradientColorValue(color, defaultOffset, GradientColorOffsetTypes.Percentage, important);
            return new CssGradientColorValue(color, ParseFloat(stop.Groups[2].Value),
                stop.Groups[3].Value == "%" ? GradientColorOffsetTypes.Percentage : GradientColorOffsetTypes.Pixel, important);
        }

        static T? Keyword<T>(string value) where T : struct
        {
            // Only member names are compared, ignoring case, so numeric text such as '700' never
            // matches.
            string name = Enum.GetNames(typeof(T)).FirstOrDefault(n => n.Equals(value, StringComparison.OrdinalIgnoreCase));
            return name == null ? (T?)null : (T)Enum.Parse(typeof(T), name);
        }

        static float ParseFloat(string value)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the current
            // culture.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on the separators that stand outside parentheses, giving the trimmed non-empty
        /// parts: "1px solid rgb(1, 2, 3)" gives three parts.
        /// </summary>
        static string[] SplitTopLevel(string value, Func<char, bool> isSeparator)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            // Running up to value.Length lets the last pass flush the final part.
            for (int i = 0; i <= value.Length; i++)
            {
                // Parentheses only change the depth and are never separators, and a separator
                // counts only at depth 0.
                if (i < value.Length && value[i] == '(')
                    depth++;
                else if (i < value.Length && value[i] == ')')
                    depth--;
                else if (i == value.Length || (depth == 0 && isSeparator(value[i])))
                {
                    string part = value.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                        parts.Add(part);
                    start = i + 1;
                }
            }
            // An empty or all-separator value gives an empty array, which callers treat as
            // unreadable.
            return parts.ToArray();
        }
        #endregion
    }
}
