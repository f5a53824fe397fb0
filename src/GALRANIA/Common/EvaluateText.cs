using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace GALRANIA.Common
{
    /// <summary>
    /// Templates for the sender, display name, subject and file names. The dialog shows plain
    /// text with elements such as &lt;BatchName&gt;; the settings store the normalized form, where
    /// literal text is quoted ("" stands for one quote) and elements stand unquoted between the
    /// quoted parts, e.g. "Scan "&lt;BatchName&gt;" of "&lt;CurrentDate&gt;.
    /// </summary>
    internal abstract class EvaluateText
    {
        internal const string BatchName = "BatchName";
        internal const string DocumentNumber = "DocumentNumber";
        internal const string PageCount = "PageCount";
        internal const string InputFileName = "InputFileName";
        internal const string ExportDate = "ExportDate";
        internal const string ExportTime = "ExportTime";
        internal const string CurrentDate = "CurrentDate";
        internal const string CurrentTime = "CurrentTime";

        /// <summary>
        /// The elements after the index values, with their menu captions, in menu order.
        /// </summary>
        private static readonly string[,] m_Elements =
        {
            { BatchName, "Batch name" },
            { DocumentNumber, "Document number" },
            { PageCount, "Page count" },
            { InputFileName, "Input file name" },
            { ExportDate, "Export date" },
            { ExportTime, "Export time" },
            { CurrentDate, "Current date" },
            { CurrentTime, "Current time" },
        };

        private static readonly Regex m_IndexValuePattern = new Regex(@"^IndexValue([1-9][0-9]{0,8})$");

        /// <summary>
        /// Evaluates a normalized template; throws when it is not one.
        /// </summary>
        internal string Evaluate(string template, string batchName, DateTime exportStart, int documentNumber, int pageCount, DateTime now, IList<string> indexValues, string inputFileName)
        {
            var text = new StringBuilder();
            foreach (var token in Parse(template))
            {
                if (!token.IsElement)
                {
                    text.Append(token.Text);
                    continue;
                }
                var index = IndexValuePosition(token.Text);
                if (0 <= index)
                {
                    // A value beyond the document's index values is left as written.
                    text.Append(index < indexValues.Count ? indexValues[index] ?? string.Empty : "<" + token.Text + ">");
                    continue;
                }
                switch (token.Text)
                {
                    case BatchName: text.Append(batchName); break;
                    case DocumentNumber: text.Append(documentNumber.ToString(CultureInfo.InvariantCulture)); break;
                    case PageCount: text.Append(pageCount.ToString(CultureInfo.InvariantCulture)); break;
                    case InputFileName: text.Append(inputFileName); break;
                    case ExportDate: text.Append(exportStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                    case ExportTime: text.Append(exportStart.ToString("HH-mm-ss", CultureInfo.InvariantCulture)); break;
                    case CurrentDate: text.Append(now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
                    case CurrentTime: text.Append(now.ToString("HH-mm-ss", CultureInfo.InvariantCulture)); break;
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The stored form of the text shown in the dialog; throws on an unknown element or an
        /// unclosed '&lt;'.
        /// </summary>
        internal string Normalize(string text)
        {
            var result = new StringBuilder();
            var literal = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if ('<' != text[i])
                {
                    literal.Append(text[i]);
                    continue;
                }
                var end = text.IndexOf('>', i + 1);
                if (0 > end)
                    throw new FormatException("Missing '>' after position " + i + ".");
                var name = text.Substring(i + 1, end - i - 1);
                if (!IsElement(name))
                    throw new FormatException("Unknown element: <" + name + ">.");
                AppendLiteral(result, literal);
                result.Append('<').Append(name).Append('>');
                i = end;
            }
            AppendLiteral(result, literal);
            return result.ToString();
        }

        /// <summary>
        /// The text shown in the dialog for a stored template; a stored text that is not a
        /// normalized template is shown as it is.
        /// </summary>
        internal string Localize(string template)
        {
            try
            {
                var text = new StringBuilder();
                foreach (var token in Parse(template))
                    text.Append(token.IsElement ? "<" + token.Text + ">" : token.Text);
                return text.ToString();
            }
            catch (FormatException)
            {
                return template;
            }
        }

        /// <summary>
        /// Fills an insert menu: the index fields by their labels, then the other elements. Each
        /// item's Tag is the element it inserts.
        /// </summary>
        internal void UpdateMenu(PopupMenu menu, ItemClickEventHandler itemClick, IList<string> indexFieldNames)
        {
            menu.ClearLinks();
            for (var i = 0; i < indexFieldNames.Count; i++)
                AddMenuItem(menu, itemClick, indexFieldNames[i], string.Format("<IndexValue{0}>", i + 1), 0 == i);
            for (var i = 0; i < m_Elements.GetLength(0); i++)
                AddMenuItem(menu, itemClick, m_Elements[i, 1], "<" + m_Elements[i, 0] + ">", 0 == i && 0 < indexFieldNames.Count);
        }

        /// <summary>
        /// Puts the clicked item's element at the caret, replacing the selection.
        /// </summary>
        internal static void UpdateText(TextEdit textEdit, BarItem item)
        {
            var start = textEdit.SelectionStart;
            var element = (string)item.Tag;
            textEdit.Text = textEdit.Text.Substring(0, start) + element + textEdit.Text.Substring(start + textEdit.SelectionLength);
            textEdit.Focus();
            textEdit.SelectionStart = start + element.Length;
            textEdit.SelectionLength = 0;
        }

        /// <summary>
        /// 0-based index position of an &lt;IndexValueN&gt; element name, else -1.
        /// </summary>
        internal static int IndexValuePosition(string name)
        {
            var match = m_IndexValuePattern.Match(name);
            return match.Success ? int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) - 1 : -1;
        }

        /// <summary>
        /// The parts of a normalized template in order; throws when it is not one.
        /// </summary>
        internal static IEnumerable<Token> Parse(string template)
        {
            var tokens = new List<Token>();
            var i = 0;
            while (i < template.Length)
            {
                if ('"' == template[i])
                {
                    var literal = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= template.Length)
                            throw new FormatException("Missing closing quote.");
                        if ('"' == template[i])
                        {
                            if (i + 1 < template.Length && '"' == template[i + 1])
                                i++;
                            else
                                break;
                        }
                        literal.Append(template[i]);
                    }
                    tokens.Add(new Token(literal.ToString(), false));
                    i++;
                }
                else if ('<' == template[i])
                {
                    var end = template.IndexOf('>', i);
                    var name = 0 > end ? null : template.Substring(i + 1, end - i - 1);
                    if (null == name || !IsElement(name))
                        throw new FormatException("Invalid element at position " + i + ".");
                    tokens.Add(new Token(name, true));
                    i = end + 1;
                }
                else
                {
                    throw new FormatException("Unexpected text at position " + i + ".");
                }
            }
            return tokens;
        }

        private static bool IsElement(string name)
        {
            if (0 <= IndexValuePosition(name))
                return true;
            for (var i = 0; i < m_Elements.GetLength(0); i++)
                if (m_Elements[i, 0] == name)
                    return true;
            return false;
        }

        private static void AppendLiteral(StringBuilder result, StringBuilder literal)
        {
            if (0 < literal.Length)
                result.Append('"').Append(literal.ToString().Replace("\"", "\"\"")).Append('"');
            literal.Clear();
        }

        private static void AddMenuItem(PopupMenu menu, ItemClickEventHandler itemClick, string caption, string element, bool beginGroup)
        {
            var item = new BarButtonItem { Caption = caption, Tag = element };
            item.ItemClick += itemClick;
            menu.AddItem(item).BeginGroup = beginGroup;
        }

        internal struct Token
        {
            internal readonly string Text;
            internal readonly bool IsElement;

            internal Token(string text, bool isElement)
            {
                Text = text;
                IsElement = isElement;
            }
        }
    }

    internal sealed class EvaluateFrom : EvaluateText
    {
        internal static readonly EvaluateFrom Instance = new EvaluateFrom();
    }

    internal sealed class EvaluateFromName : EvaluateText
    {
        internal static readonly EvaluateFromName Instance = new EvaluateFromName();
    }

    internal sealed class EvaluateSubject : EvaluateText
    {
        internal static readonly EvaluateSubject Instance = new EvaluateSubject();
    }

    internal sealed class EvaluateFileName : EvaluateText
    {
        internal static readonly EvaluateFileName Instance = new EvaluateFileName();
    }
}
