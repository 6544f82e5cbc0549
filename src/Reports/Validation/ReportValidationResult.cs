namespace Draveno.Cyrovel.Websbor.Reports.Validation.Reports
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Результат проверки отчёта: найденные ошибки
    /// </summary>
    public class ReportValidationResult
    {
        /// <summary> Найденные ошибки </summary>
        public List<ReportValidationError> Errors { get; } = new List<ReportValidationError>();

        /// <summary>
        /// Добавляет ошибку
        /// </summary>
        public void Add(int section, int? row, string column, string message)
        {
            Errors.Add(new ReportValidationError { Section = section, Row = row, Column = column, Message = message });
        }

        /// <summary>
        /// Документ &lt;validation&gt; с элементом &lt;error&gt; на каждую ошибку
        /// </summary>
        public XmlDocument SerializeToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("validation");
            xmlDoc.AppendChild(root);
            foreach (ReportValidationError error in Errors)
            {
                XmlElement node = xmlDoc.CreateElement("error");
                node.SetAttribute("section", error.Section.ToString());
                if (error.Row.HasValue)
                {
                    node.SetAttribute("row", error.Row.ToString());
                }

                if (error.Column != null)
                {
                    node.SetAttribute("column", error.Column);
                }

                node.SetAttribute("message", error.Message);
                root.AppendChild(node);
            }

            return xmlDoc;
        }
    }

    /// <summary>
    /// Ошибка проверки: раздел, строка и графа, где они есть, и сообщение
    /// </summary>
    public class ReportValidationError
    {
        /// <summary> Код раздела </summary>
        public int Section { get; set; }

        /// <summary> Код строки </summary>
        public int? Row { get; set; }

        /// <summary> Код графы </summary>
        public string Column { get; set; }

        /// <summary> Сообщение </summary>
        public string Message { get; set; }
    }
}
