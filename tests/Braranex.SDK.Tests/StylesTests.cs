/*
 * Exercises the CSS layer. CssSerializationService parses a sheet, or a bare declaration list,
 * into typed selectors. CssFileInfo does the same for a file and collects non-fatal errors.
 * CssHelpers resolves an element's style by layering its inline style, id, classes and type
 * selector, plus values inherited from a parent style, and it merges two sheets. Small helpers
 * render sizes and colours as short strings so that expected values read like CSS text.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.SDK.Styles.CSS;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class StylesTests
    {
        /// <summary>
        /// A minimal ICssStyle element. The sheets below use 'Elem' as a type selector, and display
        /// is resolved only from that rule, so the type's name is what gets matched.
        /// </summary>
        public class Elem : ICssStyle
        {
            public string Id { get; set; }
            public string Class { get; set; }
            public string Style { get; set; }
        }

        static CssSelector Raw(string declarations)
        {
            // Parses the declarations as the body of a class selector named 't', giving a single
            // selector to inspect.
            return new CssSerializationService().GetSelectorFromRaw<CssSelector>(SelectorTypes.ClassSelector, "t", declarations);
        }

        static CssSheet Sheet(string css)
        {
            return new CssSerializationService().DeserializeFragment(css);
        }

        static string Size(CssSizeValue size)
        {
            // Renders value plus unit. Auto is printed with its numeric value too, so 'width:
            // auto' reads '0auto'.
            return size == null ? null : size.Value + (size.ValueType == SizeValueTypes.Percentage ? "%" : size.ValueType == SizeValueTypes.Auto ? "auto" : "px");
        }

        static string Rgb(CssColorValue color)
        {
            // Named colours keep their name, and any other colour is shown as 'R,G,B'.
            return color.Type == ColorValueTypes.Name ? color.Name : string.Format("{0},{1},{2}", color.R, color.G, color.B);
        }

        [Fact]
        public void CssFileInfoLoadsSelectorsAndKeepsErrors()
        {
            using (var dir = new TempDirectory())
            {
                // The commented-out rule adds no 'hidden' class. '.title, #header' adds to both
                // maps. 'div   .item' is stored under 'div .item' as an inside selector. The
                // second .title block merges into the first: color changes to blue, bold stays,
                // and the invalid width is dropped with one error. The '*', ':hover' and '>' rules
                // add no type or class key.
                var css = new CssFileInfo(dir.Write("site.css",
                    "/* .hidden { color: red } */\n" +
                    "body { color: black; font-family: \"Segoe UI\", Arial; font-size: 10pt }\n" +
                    ".title, #header { font-weight: bold; color: #f00 }\n" +
                    "div   .item { margin: 1px 2px }\n" +
                    ".title { color: blue; width: bad }\n" +
                    "* { color: red } a:hover { color: red } div > p { color: red }\n"));

                Assert.Equal(new[] { "body" }, css.TypeSelectors.Keys.ToArray());
                Assert.Equal(new[] { "title" }, css.ClassSelectors.Keys.ToArray());
                Assert.Equal("site.css", css.FileName);
                var body = css.TypeSelectors["body"];
                Assert.Equal(new[] { "Segoe UI", "Arial" }, body.Font.Family.Values);
                Assert.Equal(10, body.Font.SizeInPoints.Value);
                var title = css.ClassSelectors["title"];
                Assert.Equal("blue", title.Color.Name);
                Assert.Equal(FontWheight.Bold, title.Font.Weight.Value);
                Assert.Null(title.Width);
                Assert.Equal("255,0,0", Rgb(css.IdSelectors["header"].Color));
                var inside = (CssInsideSelector)css.InsideSelectors["div .item"];
                Assert.Equal(SelectorTypes.TypeSelector, inside.ParentSelectorType);
                Assert.Equal("div", inside.ParentSelectorName);
                Assert.Equal(SelectorTypes.ClassSelector, inside.ChildSelectorType);
                Assert.Equal("item", inside.ChildSelectorName);
                // Two margin values mean vertical then horizontal, so Left gets the second value,
                // 2px.
                Assert.Equal("2px", Size(inside.Margin.Left));

                var error = Assert.IsType<CssParsingFileException>(css.CssSerializationErrors.Single());
                Assert.Contains("title", error.Message);
                Assert.Contains("width", error.Message);
                Assert.Contains("bad", error.Message);
            }
        }

        [Fact]
        public void MissingBraceOrColonIsReportedAndParsingGoesOn()
        {
            var service = new CssSerializationService();
            // 'a' never closes its brace, and 'color blue' lacks a colon. Parsing still goes on:
            // 'a' keeps red, 'b' gets its width but no colour, and two errors are recorded.
            var sheet = service.DeserializeFragment("a { color: red; b { color blue; width: 5px }");

            Assert.Equal("red", sheet.TypeSelectors["a"].Color.Name);
            Assert.Equal("5px", Size(sheet.TypeSelectors["b"].Width));
            Assert.Null(sheet.TypeSelectors["b"].Color);
            // The errors are kept both on the service and on the sheet it returns.
            Assert.Equal(2, service.CssSerializationErrors.Length);
            Assert.Equal(2, sheet.CssSerializationErrors.Length);
        }

        [Fact]
        public void UnreadableFileThrowsCssParsingFileException()
        {
            using (var dir = new TempDirectory())
            {
                var ex = Assert.Throws<CssParsingFileException>(() => new CssFileInfo(Path.Combine(dir.Path, "none.css")));
                // A missing file surfaces as CssParsingFileException with the
                // FileNotFoundException as its inner exception.
                Assert.IsType<FileNotFoundException>(ex.InnerException);
            }
        }

        [Fact]
        public void GetCssStyleAppliesInlineThenIdThenClassesThenType()
        {
            var sheet = Sheet("Elem { color: black; width: 1px; height: 1px; line-height: 1px; display: block }" +
                ".a { color: green; width: 2px; height: 2px; line-height: 2px } .b { color: olive; width: 3px; line-height: 3px }" +
                "#x { color: blue; width: 4px }");

            // Color red comes from the inline style, width 4px from #x, height 2px from .a because
            // .b sets none, line-height 3px from .b over .a, and display from Elem. So inline
            // beats id, id beats classes, a later class beats an earlier one, and classes beat the
            // type. The extra spaces in Class are ignored.
            var style = CssHelpers.GetCssStyle(sheet, new Elem { Id = "x", Class = " a  b", Style = "color: red" });
            Assert.Equal("red", style.Color.Name);
            Assert.Equal("4px", Size(style.Width));
            Assert.Equal("2px", Size(style.Height));
            Assert.Equal("3px", Size(style.Line.Height));
            Assert.Equal(DisplayTypes.Block, style.Display.Value);
            // The sheet's selectors are unchanged afterwards, so resolution builds a new style
            // rather than writing into them.
            Assert.Equal("black", sheet.TypeSelectors["Elem"].Color.Name);
            Assert.Null(sheet.ClassSelectors["b"].Height);
        }

        [Fact]
        public void ImportantWinsOverAMoreSpecificStyle()
        {
            // '! IMPORTANT', with a space and in upper case, is still read as important.
            var sheet = Sheet("Elem { color: black !important; width: 1px } #x { width: 4px ! IMPORTANT }");
            // The type rule's important black beats the inline red, and #x's important 4px beats
            // the inline 5px.
            var style = CssHelpers.GetCssStyle(sheet, new Elem { Id = "x", Style = "color: red; width: 5px" });
            Assert.Equal("black", style.Color.Name);
            Assert.True(style.Color.Important);
            Assert.Equal("4px", Size(style.Width));
        }

        [Fact]
        public void ColourAndFontAreInheritedFromTheParentStyle()
        {
            var sheet = Sheet(".own { color: red; font-style: italic }");
            var parent = Raw("color: blue; font-family: Arial; font-weight: bold; width: 9px; line-height: 2px");

            // Font family and weight, which the element lacks, come from the parent, and so does
            // line-height. Width is not inherited, and the element's own colour and font style
            // win.
            var own = CssHelpers.GetCssStyle(sheet, new Elem { Class = "own" }, parent);
            Assert.Equal("red", own.Color.Name);
            Assert.Equal(FontStyles.Italic, own.Font.Style.Value);
            Assert.Equal(new[] { "Arial" }, own.Font.Family.Values);
            Assert.Equal(FontWheight.Bold, own.Font.Weight.Value);
            Assert.Equal("2px", Size(own.Line.Height));
            Assert.Null(own.Width);
            // Inheritance does not write back into the sheet's class selector.
            Assert.Null(sheet.ClassSelectors["own"].Font.Family);

            // With a parent but no matching selector, the result is a Custom selector holding only
            // the inherited values.
            var inherited = CssHelpers.GetCssStyle(sheet, new Elem(), parent);
            Assert.Equal(SelectorTypes.Custom, inherited.SelectorType);
            Assert.Equal("blue", inherited.Color.Name);
            Assert.Null(inherited.Width);

            // With no parent and no matching selector, the result is null.
            Assert.Null(CssHelpers.GetCssStyle(sheet, new Elem { Class = "none" }));
        }

        [Fact]
        public void StylesSheetsMergerMergesSharedKeysAddsNewOnesAndJoinsErrors()
        {
            // '.b { width: }' and 'p { x }' are malformed, and the merged sheet holds the errors
            // of both fragments, two in all.
            var first = new CssSerializationService().DeserializeFragment(".a { color: red } .b { width: }");
            var second = new CssSerializationService().DeserializeFragment(".a { color: blue; width: 1px } #n { color: green } p { x } div .a { color: red }");

            var merged = CssHelpers.StylesSheetsMerger(first, second);
            // For a key present in both sheets, the first sheet's values win (red) and the second
            // only fills gaps (width). Keys found only in the second sheet are added as the same
            // objects.
            Assert.Equal("red", merged.ClassSelectors["a"].Color.Name);
            Assert.Equal("1px", Size(merged.ClassSelectors["a"].Width));
            Assert.Same(second.IdSelectors["n"], merged.IdSelectors["n"]);
            Assert.Same(second.InsideSelectors["div .a"], merged.InsideSelectors["div .a"]);
            Assert.Equal(2, merged.CssSerializationErrors.Length);
        }

        [Fact]
        public void CloneOfABorderIsADeepCopy()
        {
            var border = Raw("border: 1px solid red").Border;
            // Changing the clone leaves the original's width at 1, and the colour objects differ,
            // so nested values are copied.
            var clone = border.Clone();
            clone.Top.Width.Value = 7;

            Assert.Equal(1, border.Top.Width.Value);
            Assert.NotSame(border.Top.Color, clone.Top.Color);
            Assert.Equal("red", clone.Top.Color.Name);
        }

        [Fact]
        public void ValueForms()
        {
            Assert.Equal("Red", Rgb(Raw("color: Red").Color));
            // Each digit of '#abc' is doubled: aa=170, bb=187, cc=204. Property names match
            // regardless of case, as 'COLOR' shows.
            Assert.Equal("170,187,204", Rgb(Raw("color: #abc").Color));
            Assert.Equal("18,52,86", Rgb(Raw("COLOR: #123456").Color));
            Assert.Equal("1,2,3", Rgb(Raw("color: rgb(1, 2,3)").Color));
            // An unknown colour name or a channel above 255 leaves Color null instead of throwing.
            Assert.Null(Raw("color: circle").Color);
            Assert.Null(Raw("color: rgb(1, 2, 300)").Color);

            Assert.Equal("0auto", Size(Raw("width: auto").Width));
            Assert.Equal("1.5px", Size(Raw("width: 1.5px").Width));
            Assert.Equal("50%", Size(Raw("height: 50%").Height));
            // A unitless 0 is read as 0px.
            Assert.Equal("0px", Size(Raw("height: 0").Height));
            Assert.Equal(12, Raw("top: 12px").Top.Value);

            Func<CssMargin, string> sides = m => string.Join(" ", Size(m.Top), Size(m.Right), Size(m.Bottom), Size(m.Left));
            // Values are in the order top, right, bottom, left. With three values, left copies
            // right.
            Assert.Equal("1px 1px 1px 1px", sides(Raw("margin: 1px").Margin));
            Assert.Equal("1px 2px 1px 2px", sides(Raw("margin: 1px 2px").Margin));
            Assert.Equal("1px 2px 3px 2px", sides(Raw("margin: 1px 2px 3px").Margin));
            // Later declarations override earlier ones, so margin-left: auto is replaced by 4px.
            Assert.Equal("1px 2px 3px 4px", sides(Raw("margin: 1px 2px 3px 4px; margin-left: auto; margin-left: 4px").Margin));
            // Five values are rejected, and Margin stays null.
            Assert.Null(Raw("margin: 1px 2px 3px 4px 5px").Margin);

            // The border shorthand takes its parts in any order and sets all four sides.
            // border-left then overrides only the left side, and border-top-color only the top
            // colour.
            var border = Raw("border: rgb(1, 2, 3) dashed 2px; border-left: 0 none; border-top-color: blue; border-radius: 3px").Border;
            Assert.Equal(BorderStyles.Dashed, border.Right.Style.Value);
            Assert.Equal("1,2,3", Rgb(border.Bottom.Color));
            Assert.Equal("2px", Size(border.Bottom.Width));
            Assert.Equal(BorderStyles.None, border.Left.Style.Value);
            Assert.Equal("0px", Size(border.Left.Width));
            Assert.Equal("blue", Rgb(border.Top.Color));
            Assert.Equal("3px", Size(border.Radius));

            // 'to right' gives LeftToRight. The first stop, #fff at 10px, becomes StartColor with
            // a Pixel offset. The last stop, rgb(0, 0, 255) at 80%, becomes EndColor.
            var gradient = Raw("background: linear-gradient(to right, #fff 10px, red, rgb(0, 0, 255) 80%)").Background.Gradient;
            Assert.Equal(GradientsTypes.Linear, gradient.GradientType);
            Assert.Equal(GradientOrientations.LeftToRight, gradient.Orientation);
            Assert.Equal("255,255,255", Rgb(gradient.StartColor.Color));
            Assert.Equal(10, gradient.StartColor.Offset);
            Assert.Equal(GradientColorOffsetTypes.Pixel, gradient.StartColor.OffsetType);
            Assert.Equal("0,0,255", Rgb(gradient.EndColor.Color));
            Assert.Equal(80, gradient.EndColor.Offset);
            // A radial gradient with no direction reports TopToBottom.
            var radial = Raw("background-image: radial-gradient(red, blue)").Background.Gradient;
            Assert.Equal(GradientsTypes.Radial, radial.GradientType);
            Assert.Equal(GradientOrientations.TopToBottom, radial.Orientation);

            var background = Raw("background: url('img/a.png') white").Background;
            // A quoted path with no scheme is relative, while an http URL is not.
            Assert.True(background.Image.IsRelative);
            Assert.Equal("img/a.png", background.Image.Url);
            Assert.Equal("white", background.Color.Name);
            Assert.False(Raw("background-image: url(http://example.com/a.png)").Background.Image.IsRelative);
        }
    }
}
