/*
 * Combines selectors for the cascade. MergeStyle lays one selector over another value by value,
 * and InheritStyleFrom fills a selector's colour, font and line from a parent. Both start from an
 * empty selector made by NewLike, then take each value through Pick or one of the Merge overloads.
 * A Merge builds a new group object from paired Picks, or hands back the non-null group as it is
 * when only one side has that group, so a result may share group objects with its inputs.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Merging and inheritance of selectors. Both accept null selectors and never change their
    /// inputs, because the style sheets share their selector objects.
    /// </summary>
    public static class CssSelectorExtensions
    {
        /// <summary>
        /// Returns a new selector with the type and name of <paramref name="source"/>: each value
        /// comes from source where it sets it, else from <paramref name="other"/>. A value of other
        /// marked important wins over one of source that is not. A null side gives the other side.
        /// </summary>
        public static CssSelector MergeStyle(this CssSelector source, CssSelector other)
        {
            // The other selector comes back as the same object, not a copy; two nulls give null.
            if (source == null)
                return other;
            if (other == null)
                return source;

            // NewLike gives an empty selector of source's kind, so type and name come from source
            // and every value below is assigned fresh.
            CssSelector result = NewLike(source);
            result.Background = Merge(source.Background, other.Background, true);
            result.Border = Merge(source.Border, other.Border, true);
            result.Font = Merge(source.Font, other.Font, true);
            result.Margin = Merge(source.Margin, other.Margin, true);
            result.Padding = Merge(source.Padding, other.Padding, true);
            result.Line = Merge(source.Line, other.Line, true);
            // With true, an important value of other replaces an unmarked one of source: source
            // red and other blue !important give blue, while red !important over blue keeps red.
            result.Color = Pick(source.Color, other.Color, true);
            result.Display = Pick(source.Display, other.Display, true);
            result.Position = Pick(source.Position, other.Position, true);
            result.Top = Pick(source.Top, other.Top, true);
            result.Left = Pick(source.Left, other.Left, true);
            result.Width = Pick(source.Width, other.Width, true);
            result.Height = Pick(source.Height, other.Height, true);
            return result;
        }

        /// <summary>
        /// Returns a new selector that fills what <paramref name="style"/> leaves unset with the
        /// inherited values of <paramref name="parent"/>: colour, font and line. A null parent
        /// gives style; a null style gives a Custom selector with just the inherited values.
        /// </summary>
        public static CssSelector InheritStyleFrom(this CssSelector style, CssSelector parent)
        {
            // With no parent there is nothing to inherit, so style comes back as the same object,
            // null included.
            if (parent == null)
                return style;

            // Merging style with an empty selector of its own type and name yields a new selector
            // holding style's values. The assignments below therefore change this copy and never
            // style, though group objects may still be shared.
            CssSelector result = style == null
                ? new CssSelector(SelectorTypes.Custom, parent.SelectorName)
                : style.MergeStyle(new CssSelector(style.SelectorType, style.SelectorName));
            // false means a parent's important value never overrides one that style sets; only
            // unset values are filled. Colour, font and line are inherited, while margin, padding,
            // border, background and the layout values are not.
            result.Color = Pick(result.Color, parent.Color, false);
            // Fonts merge per field, so a style that sets only a weight still takes the parent's
            // family and size.
            result.Font = Merge(result.Font, parent.Font, false);
            result.Line = Merge(result.Line, parent.Line, false);
            return result;
        }

        #region Private Methods
        /// <summary>
        /// An empty selector of the same kind, inside selectors keeping their parent and child.
        /// </summary>
        static CssSelector NewLike(CssSelector selector)
        {
            // An inside selector must carry its parent and child type and name over, or the result
            // would be a plain selector without them.
            CssInsideSelector inside = selector as CssInsideSelector;
            if (inside == null)
                return new CssSelector(selector.SelectorType, selector.SelectorName);

            CssInsideSelector result = new CssInsideSelector(inside.SelectorType, inside.SelectorName);
            result.SetParentSelectorType(inside.ParentSelectorType);
            result.SetParentSelectorName(inside.ParentSelectorName);
            result.SetChildSelectorType(inside.ChildSelectorType);
            result.SetChildSelectorName(inside.ChildSelectorName);
            return result;
        }

        /// <summary>
        /// Keeps mine unless it is null, or unless importantWins is set and theirs is important
        /// while mine is not. Two important values, or two unmarked ones, keep mine.
        /// </summary>
        static T Pick<T>(T mine, T theirs, bool importantWins) where T : class, ICssValue
        {
            if (mine == null)
                return theirs;
            if (importantWins && theirs != null && theirs.Important && !mine.Important)
                return theirs;
            return mine;
        }

        static CssBackground Merge(CssBackground mine, CssBackground theirs, bool importantWins)
        {
            // If only one side has this group, that group object is returned unchanged; both null
            // give null.
            if (mine == null || theirs == null)
                return mine ?? theirs;
            return new CssBackground
            {
                Color = Pick(mine.Color, theirs.Color, importantWins),
                Image = Pick(mine.Image, theirs.Image, importantWins),
                Gradient = Pick(mine.Gradient, theirs.Gradient, importantWins)
            };
        }

        static CssBorder Merge(CssBorder mine, CssBorder theirs, bool importantWins)
        {
            if (mine == null || theirs == null)
                return mine ?? theirs;
            // The sections are filled in place on the new border rather than assigned. Result,
            // mine and theirs must therefore each have Top, Right, Bottom and Left set, because
            // they are read without null checks.
            CssBorder result = new CssBorder();
            Merge(result.Top, mine.Top, theirs.Top, importantWins);
            Merge(result.Right, mine.Right, theirs.Right, importantWins);
            Merge(result.Bottom, mine.Bottom, theirs.Bottom, importantWins);
            Merge(result.Left, mine.Left, theirs.Left, importantWins);
            result.Radius = Pick(mine.Radius, theirs.Radius, importantWins);
            return result;
        }

        static void Merge(CssBorderSection result, CssBorderSection mine, CssBorderSection theirs, bool importantWins)
        {
            result.Style = Pick(mine.Style, theirs.Style, importantWins);
            result.Color = Pick(mine.Color, theirs.Color, importantWins);
            result.Width = Pick(mine.Width, theirs.Width, importantWins);
        }

        /// <summary>
        /// Each field is picked on its own: mine with only Weight and theirs with Family and
        /// SizeInPoints give a font holding all three.
        /// </summary>
        static CssFont Merge(CssFont mine, CssFont theirs, bool importantWins)
        {
            if (mine == null || theirs == null)
                return mine ?? theirs;
            return new CssFont
            {
                Family = Pick(mine.Family, theirs.Family, importantWins),
                SizeInPoints = Pick(mine.SizeInPoints, theirs.SizeInPoints, importantWins),
                Weight = Pick(mine.Weight, theirs.Weight, importantWins),
                Style = Pick(mine.Style, theirs.Style, importantWins)
            };
        }

        static CssMargin Merge(CssMargin mine, CssMargin theirs, bool importantWins)
        {
            if (mine == null || theirs == null)
                return mine ?? theirs;
            return new CssMargin
            {
                Top = Pick(mine.Top, theirs.Top, importantWins),
                Right = Pick(mine.Right, theirs.Right, importantWins),
                Bottom = Pick(mine.Bottom, theirs.Bottom, importantWins),
                Left = Pick(mine.Left, theirs.Left, importantWins)
            };
        }

        static CssPadding Merge(CssPadding mine, CssPadding theirs, bool importantWins)
        {
            if (mine == null || theirs == null)
                return mine ?? theirs;
            return new CssPadding
            {
                Top = Pick(mine.Top, theirs.Top, importantWins),
                Right = Pick(mine.Right, theirs.Right, importantWins),
                Bottom = Pick(mine.Bottom, theirs.Bottom, importantWins),
                Left = Pick(mine.Left, theirs.Left, importantWins)
            };
        }

        static CssLine Merge(CssLine mine, CssLine theirs, bool importantWins)
        {
            if (mine == null || theirs == null)
                return mine ?? theirs;
            return new CssLine { Height = Pick(mine.Height, theirs.Height, importantWins) };
        }
        #endregion
    }
}
