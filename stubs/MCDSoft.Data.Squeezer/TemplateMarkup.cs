// Stand-in for MCDSoft.Data.Squeezer (a template engine that is not served): reading the tags and markers of a template cell.
namespace MCDSoft.Data.Squeezer
{
    /// <summary>
    /// Разметка шаблона: "&lt;xpath&gt;" открывает блок, "&lt;/name&gt;" закрывает его, "[xpath]" выводит значение
    /// </summary>
    public static class TemplateMarkup
    {
        /// <summary>
        /// The xpath of an opening tag, or null when the text is none.
        /// </summary>
        public static string GetOpenTag(string text)
        {
            return IsWrapped(text, '<', '>') && text[1] != '/' ? text.Substring(1, text.Length - 2) : null;
        }

        public static bool IsCloseTag(string text)
        {
            return IsWrapped(text, '<', '>') && text[1] == '/';
        }

        /// <summary>
        /// The xpath of a value marker, or null when the text is none.
        /// </summary>
        public static string GetMarker(string text)
        {
            return IsWrapped(text, '[', ']') ? text.Substring(1, text.Length - 2) : null;
        }

        private static bool IsWrapped(string text, char first, char last)
        {
            return text != null && text.Length > 2 && text[0] == first && text[text.Length - 1] == last;
        }
    }
}
