/*
 * Defines enums for style properties: borders, colors, coordinates, floating, positioning,
 * display, fonts, gradients, selectors, sizes, text alignment, decoration, vertical alignment and
 * wrapping. ICssStyle describes an element's id, class and inline style, and ICssValue carries an
 * important flag.
 */
namespace Braranex.SDK.Styles.CSS
{
    public enum BorderStyles
    {
        None = 0,
        Solid = 1,
        Dotted = 2,
        Dashed = 3,
        Double = 4
    }

    public enum ColorValueTypes
    {
        Name = 0,
        Rgb = 1
    }

    /// <summary>
    /// Pixel is the only coordinate unit defined.
    /// </summary>
    public enum CoordinateValueTypes
    {
        Pixel = 0
    }

    public enum CssItemFloatValues
    {
        None = 0,
        Left = 1,
        Right = 2
    }

    public enum CssItemPositions
    {
        Absolute = 0,
        Fixed = 1,
        Relative = 2
    }

    public enum DisplayTypes
    {
        Inline = 0,
        Block = 1
    }

    public enum FontStyles
    {
        Normal = 0,
        Italic = 1
    }

    public enum FontWheight
    {
        Normal = 0,
        Bold = 1
    }

    public enum GradientColorOffsetTypes
    {
        Pixel = 0,
        Percentage = 1
    }

    public enum GradientOrientations
    {
        TopToBottom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3
    }

    public enum GradientsTypes
    {
        Linear = 0,
        Radial = 1
    }

    /// <summary>
    /// Describes an element styled by css.
    /// </summary>
    public interface ICssStyle
    {
        string Id { get; set; }
        string Class { get; set; }
        string Style { get; set; }
    }

    /// <summary>
    /// Describes a css value.
    /// </summary>
    public interface ICssValue
    {
        bool Important { get; set; }
    }

    /// <summary>
    /// Selector types start at 1, so the default value 0 matches no named member.
    /// </summary>
    public enum SelectorTypes
    {
        ClassSelector = 1,
        TypeSelector = 2,
        IdSelector = 3,
        InsideSelector = 4,
        UnknownSelector = 5,
        Custom = 6
    }

    /// <summary>
    /// Auto is 0, so an unset size type means auto.
    /// </summary>
    public enum SizeValueTypes
    {
        Auto = 0,
        Pixel = 1,
        Percentage = 2
    }

    /// <summary>
    /// Left is -10 and Right is 10 around Center at 0, so Center, not Left, is the default.
    /// </summary>
    public enum TextAlignments
    {
        Left = -10,
        Center = 0,
        Justify = 1,
        Right = 10
    }

    public enum TextDecorations
    {
        Normal = 0,
        Underline = 1
    }

    public enum VerticalAlignements
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    public enum WrapTypes
    {
        Normal = 0
    }
}
