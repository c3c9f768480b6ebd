/*
 * Builds HTML markup for reports as a tree of tag objects. The static Html helpers create HtmlTag
 * elements that already hold ValueTag text or child tags. HtmlTag gathers attributes, inline
 * styles and children through chainable With* methods. ToString renders the tree recursively,
 * children in the order they were added. Text and attribute values are written as given, with no
 * HTML escaping.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.AntivirusService.Reporting.Formatters.HtmlTags
{
    public static class Html
    {
        public static HtmlTag Div(params ITag[] children)
        {
            return new HtmlTag("div").WithChildren(children);
        }

        public static HtmlTag Header4(string value)
        {
            return new HtmlTag("h4").WithChild(new ValueTag(value));
        }

        public static HtmlTag Table(params ITag[] children)
        {
            return new HtmlTag("table").WithChildren(children);
        }

        public static HtmlTag Tr(params ITag[] children)
        {
            return new HtmlTag("tr").WithChildren(children);
        }

        /// <summary>
        /// Th and Td render any value through its ToString, so a null reference value throws here.
        /// </summary>
        public static HtmlTag Th<T>(T value)
        {
            return new HtmlTag("th").WithChild(new ValueTag(value.ToString()));
        }

        public static HtmlTag Td<T>(T value)
        {
            return new HtmlTag("td").WithChild(new ValueTag(value.ToString()));
        }

        public static HtmlTag Details()
        {
            return new HtmlTag("details");
        }

        public static HtmlTag Summary(string value)
        {
            return new HtmlTag("summary").WithChild(new ValueTag(value));
        }

        /// <summary>
        /// Br gets a closing tag like every other element and renders as &lt;br  &gt;&lt;/br&gt;.
        /// </summary>
        public static HtmlTag Br()
        {
            return new HtmlTag("br");
        }

        public static HtmlTag Inline(string value)
        {
            return new HtmlTag("inline").WithChild(new ValueTag(value));
        }
    }

    public class HtmlTag : ITag
    {
        private readonly string _tag;
        private readonly List<ITag> _children = new();
        private readonly Dictionary<string, object> _attributes = new();
        /// <summary>
        /// Not readonly because the dictionary overload of WithStyle replaces it with a copy.
        /// </summary>
        private Dictionary<string, string> _styles = new();

        public HtmlTag(string tag)
        {
            _tag = tag;
        }

        public HtmlTag WithAttribute<T>(string name, T value)
        {
            // Setting the same name again overwrites the earlier value. The value is turned into
            // text only when the tag is rendered.
            _attributes[name] = value;

            return this;
        }

        public HtmlTag WithStyle(string style, string value)
        {
            _styles[style] = value;

            return this;
        }

        public HtmlTag WithStyle(Dictionary<string, string> style)
        {
            // Replaces any styles added earlier instead of merging with them. Copying keeps later
            // changes to the caller's dictionary out of this tag.
            _styles = style.ToDictionary(
                y => y.Key,
                y => y.Value);

            return this;
        }

        public HtmlTag WithChild(ValueTag child)
        {
            // The cast picks the ITag overload; without it this call would recurse into itself.
            WithChild(child as ITag);

            return this;
        }


        public HtmlTag WithChild(ITag child)
        {
            _children.Add(child);

            return this;
        }
        public HtmlTag WithChildren<T>(IEnumerable<T> children) where T : ITag
        {
            // The generic constraint accepts a sequence of any ITag type, and Cast widens the
            // elements to ITag for the list.
            _children.AddRange(children.Cast<ITag>());

            return this;
        }

        public override string ToString()
        {
            var htmlString = new System.Text.StringBuilder();
            // Both separating spaces are always written, so an empty tag renders as <div  >.
            // Example: a td with style color red renders <td  style="color:red;">.
            htmlString.Append("<" + _tag + " " + Attributes() + " " + Styles() + ">");

            foreach (var child in _children)
            {
                // Each child renders through its own ToString, so nested HtmlTags recurse and
                // ValueTags emit their raw text.
                htmlString.Append($"{child}");
            }

            htmlString.Append("</" + _tag + ">");
            return htmlString.ToString();
        }

        private string Attributes()
        {
            if (_attributes.Count == 0) return string.Empty;

            // Each attribute becomes name="value" followed by a space, in dictionary enumeration
            // order. For example, id 1 and class x give id="1" class="x" .
            return _attributes
                .Select(v => Pair(v.Key, v.Value))
                .Aggregate(new System.Text.StringBuilder(), (sb, v) => sb.Append($"{v} "))
                .ToString();
        }

        private string Styles()
        {
            if (_styles.Count == 0) return string.Empty;

            // Entries are joined as key:value; with no spaces, e.g. color:red;width:10px;, and the
            // result is wrapped in one style attribute.
            var inner = _styles
                .Aggregate(new System.Text.StringBuilder(), (sb, v) => sb.Append($"{v.Key}:{v.Value};"))
                .ToString();

            return Pair("style", inner);
        }

        private static string Pair<T>(KeyValuePair<string, T> v) => Pair(v.Key, v.Value);

        private static string Pair(string name, object value) => $"{name}=\"{value}\"";
    }

    /// <summary>
    /// Leaf node holding literal text. The implicit conversion lets a plain string be passed where
    /// a ValueTag is expected, such as WithChild("text").
    /// </summary>
    public class ValueTag : ITag
    {
        private readonly string _value;

        public ValueTag(string value)
        {
            _value = value;
        }

        public string Value => _value;

        public override string ToString()
        {
            return Value;
        }

        public static implicit operator ValueTag(string value)
        {
            return new ValueTag(value);
        }
    }
}
