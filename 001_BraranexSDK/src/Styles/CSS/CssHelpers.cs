using System;
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Css Helpers, contains some inner methods, usefull for comunicate
    /// with this library.
    /// </summary>
    public static class CssHelpers
    {
        /// <summary>
        /// Return the CSS selector that applyed to the given reference 
        /// element argument
        /// </summary>
        /// <param name="referenceStyleSheet">The style sheet containing the CSS style we want use
        /// for find the style</param>
        /// <param name="element">The element for wich we want find the style</param>
        /// <returns>The selector that apply for the given element describen in the CSS passed. This 
        /// method can return as result also a null reference</returns>
        public static CssSelector GetCssStyle(CssSheet referenceStyleSheet, ICssStyle element)
        {

            // A null inheritable style is passed on, so only the sheet's selectors and the inline
            // style apply.
            return GetCssStyle(referenceStyleSheet, element, null);
        }

        /// <summary>
        /// Return the CSS selector that applyed to the given reference 
        /// element argument
        /// </summary>
        /// <param name="referenceStyleSheet">The style sheet containing the CSS style we want use
        /// for find the style</param>
        /// <param name="element">The element for wich we want find the style</param>
        /// <param name="inheritableStyle"> The optional inheritable style property</param>
        /// <returns>The selector that apply for the given element describen in the CSS passed. This 
        /// method can return as result also a null reference</returns>
        public static CssSelector GetCssStyle(CssSheet referenceStyleSheet, ICssStyle element, CssSelector inheritableStyle)
        {
            // The element is wrapped in a node that belongs to no list, so it has no previous or
            // next node.
            LinkedListNode<ICssStyle> currentNode = new LinkedListNode<ICssStyle>(element);
            return GetCssStyle(referenceStyleSheet, currentNode, inheritableStyle);
        }

        /// <summary>
        /// Return the CSS selector that applyed to the given reference 
        /// element argument
        /// </summary>
        /// <param name="referenceStyleSheet">The style sheet containing the CSS style we want use
        /// for find the style</param>
        /// <param name="element">The element for wich we want find the style</param>
        /// <param name="inheritableStyle"> The optional inheritable style property</param>
        /// <returns>The selector that apply for the given element describen in the CSS passed. This 
        /// method can return as result also a null reference</returns>
        public static CssSelector GetCssStyle(CssSheet referenceStyleSheet, LinkedListNode<ICssStyle> element, CssSelector inheritableStyle)
        {

            // Both the node and the element it holds must be non-null.
            if (element == null)
                throw new ArgumentException("Parameter cannot be null", "element");
            if (element.Value == null)
                throw new ArgumentException("Parameter cannot be null", "element");

            // Lookup order is inline style, id selector, class selectors, then the selector keyed
            // by the element's runtime type name without namespace. They are chained in that order
            // through MergeStyle, and the result finally goes through InheritStyleFrom with the
            // inheritable style. Any step with no match contributes null.
            CssSelector selectorByClass = null;
            CssSelector selectorByIdComponent = null;
            CssSelector selectorByTypeClass = null;
            CssSelector inlineStyle = null;


            //Reperisco lo stile in linea
            inlineStyle = GenerateInlineSelectorStyle(element.Value);
            // Reperisco lo stile definito per l'id del controllo
            if (!string.IsNullOrWhiteSpace(element.Value.Id))
                if (referenceStyleSheet.IdSelectors.ContainsKey(element.Value.Id))
                    selectorByIdComponent = referenceStyleSheet.IdSelectors[element.Value.Id];
            //Reperisco lo stile definito la classe del controllo
            if (!string.IsNullOrWhiteSpace(element.Value.Class))
            {
                // The class attribute is split on single spaces with empty entries dropped: "btn
                // big" gives "btn" and "big".
                string[] items = element.Value.Class.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in items)
                {

                    // Trim strips other whitespace at the edges, such as a tab, so "\tbtn" matches
                    // "btn". Class names absent from the sheet are skipped.
                    string className = item.Trim();
                    // Verify if the class have a linked selector in CSS
                    if (referenceStyleSheet.ClassSelectors.ContainsKey(className))
                    {
                        // The first matching class is taken as is; each later one calls MergeStyle
                        // with the accumulated result, so reordering class names changes which
                        // selector the merge is called on.
                        if (selectorByClass == null)
                            selectorByClass = referenceStyleSheet.ClassSelectors[className];
                        else
                            selectorByClass = referenceStyleSheet.ClassSelectors[className].MergeStyle(selectorByClass);

                    }
                }

            }
            // Reperisco lo stile generico associato al tipo di controllo
            if (referenceStyleSheet.TypeSelectors.ContainsKey(element.Value.GetType().Name))
                selectorByTypeClass = referenceStyleSheet.TypeSelectors[element.Value.GetType().Name];
            // Mergio gli stili recuperati
            return inlineStyle.MergeStyle(
                                selectorByIdComponent).MergeStyle(
                                selectorByClass).MergeStyle(
                                selectorByTypeClass)
                                .InheritStyleFrom(inheritableStyle);

        }

        /// <summary>
        /// Private method for not polluting the main code 
        /// generate the style propertiu from inline style
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        static CssSelector GenerateInlineSelectorStyle(ICssStyle element)
        {
            // A null, empty or whitespace-only Style gives null, which means no inline style.
            if (!string.IsNullOrWhiteSpace(element.Style))
            {
                CssSerializationService service = new CssSerializationService();
                // The inline text is parsed as a class selector under the fixed name
                // "[InlineStyle]".
                return service.GetSelectorFromRaw<CssSelector>(SelectorTypes.ClassSelector, @"[InlineStyle]", element.Style);
            }

            return null;
        }

        /// <summary>
        /// Merge two CSS StyleSheets getting a new one
        /// </summary>
        /// <param name="sourceStyleSheet">The source style sheet</param>
        /// <param name="styleSheetToMerge">The other style sheet that we want
        /// to merge in the source style sheet</param>
        /// <returns></returns>
        public static CssSheet StylesSheetsMerger(CssSheet sourceStyleSheet, CssSheet styleSheetToMerge)
        {
            // When either sheet is null the other is returned as is; if both are null the result
            // is null.
            if (sourceStyleSheet == null)
                return styleSheetToMerge;
            if (styleSheetToMerge == null)
                return sourceStyleSheet;

            // The source sheet is changed in place and returned. Keys found only in the second
            // sheet are added with the same selector object. Shared keys are replaced by the
            // source selector merged with the other one.
            foreach (KeyValuePair<string, CssSelector> item in styleSheetToMerge.TypeSelectors)
            {
                if (!sourceStyleSheet.TypeSelectors.ContainsKey(item.Key))
                    sourceStyleSheet.TypeSelectors.Add(item.Key, item.Value);
                else
                {
                    // In questo caso mergio i due elementi

                    sourceStyleSheet.TypeSelectors[item.Key] = sourceStyleSheet.TypeSelectors[item.Key].MergeStyle(item.Value);

                }
            }
            foreach (KeyValuePair<string, CssSelector> item in styleSheetToMerge.IdSelectors)
            {
                if (!sourceStyleSheet.IdSelectors.ContainsKey(item.Key))
                    sourceStyleSheet.IdSelectors.Add(item.Key, item.Value);
                else
                {
                    // In questo caso mergio i due elementi

                    sourceStyleSheet.IdSelectors[item.Key] = sourceStyleSheet.IdSelectors[item.Key].MergeStyle(item.Value);

                }
            }
            foreach (KeyValuePair<string, CssSelector> item in styleSheetToMerge.ClassSelectors)
            {
                if (!sourceStyleSheet.ClassSelectors.ContainsKey(item.Key))
                    sourceStyleSheet.ClassSelectors.Add(item.Key, item.Value);
                else
                {
                    // In questo caso mergio i due elementi

                    sourceStyleSheet.ClassSelectors[item.Key] = sourceStyleSheet.ClassSelectors[item.Key].MergeStyle(item.Value);

                }
            }
            foreach (KeyValuePair<string, CssSelector> item in styleSheetToMerge.InsideSelectors)
            {
                if (!sourceStyleSheet.InsideSelectors.ContainsKey(item.Key))
                    sourceStyleSheet.InsideSelectors.Add(item.Key, item.Value);
                else
                {
                    sourceStyleSheet.InsideSelectors[item.Key] = sourceStyleSheet.InsideSelectors[item.Key].MergeStyle(item.Value);
                }
            }

            // The errors of both sheets are joined with Union, so an exception object listed in
            // both appears once.
            sourceStyleSheet.SetCssSerializationErrors(sourceStyleSheet.CssSerializationErrors.Union(styleSheetToMerge.CssSerializationErrors).ToArray());


            return sourceStyleSheet;
        }


        /// <summary>
        /// Get the merged selector for the incoming selectors set
        /// </summary>
        /// <param name="sourceSelector">The source css selector</param>
        /// <param name="selectorToMerge">The second css selector to be merged with first</param>
        /// <returns>The new selector that is the result of the merging of selectors</returns>
        internal static CssSelector SelectorMerger(CssSelector sourceSelector, CssSelector selectorToMerge)
        {
            // Forwards to MergeStyle on the first selector.
            return sourceSelector.MergeStyle(selectorToMerge);

        }

    }
}
