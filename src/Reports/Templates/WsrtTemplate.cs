namespace Draveno.Cyrovel.Websbor.Reports.Templates
{
    using System.Collections.Generic;

    /// <summary>
    /// Тип строки раздела шаблона
    /// </summary>
    public enum WsrtSectionRowType
    {
        Group,
        Simple,
        Multiline
    }

    /// <summary>
    /// Тип графы раздела шаблона
    /// </summary>
    public enum WsrtSectionColumnType
    {
        Simple,
        Multiline
    }

    /// <summary>
    /// Режим ввода ячейки
    /// </summary>
    public enum WsrtInputType
    {
        Readwrite,
        Readonly
    }

    /// <summary>
    /// Шаблон отчёта
    /// </summary>
    public class WsrtTemplate
    {
        /// <summary> Наименование формы </summary>
        public string Name { get; set; }

        /// <summary> Код формы по ОКУД </summary>
        public int Okud { get; set; }

        /// <summary> Разделы шаблона </summary>
        public List<WsrtSection> Sections { get; } = new List<WsrtSection>();
    }

    /// <summary>
    /// Элемент титульного листа шаблона
    /// </summary>
    public class WsrtTitleItem
    {
        /// <summary> Подпись элемента </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Раздел шаблона
    /// </summary>
    public class WsrtSection
    {
        /// <summary> Код раздела </summary>
        public int Code { get; set; }

        /// <summary> Наименование раздела </summary>
        public string Name { get; set; }

        /// <summary> Строки раздела </summary>
        public List<WsrtSectionRow> Rows { get; } = new List<WsrtSectionRow>();

        /// <summary> Графы раздела </summary>
        public List<WsrtSectionColumn> Columns { get; } = new List<WsrtSectionColumn>();
    }

    /// <summary>
    /// Строка раздела шаблона
    /// </summary>
    public class WsrtSectionRow
    {
        /// <summary> Код строки </summary>
        public int? Code { get; set; }

        /// <summary> Наименование строки </summary>
        public string Name { get; set; }

        /// <summary> Тип строки </summary>
        public WsrtSectionRowType RowType { get; set; }

        /// <summary> Собственные ячейки строки по кодам граф, либо null </summary>
        public WsrtSectionCellCollection Cells { get; set; }
    }

    /// <summary>
    /// Собственные ячейки строки шаблона по кодам граф
    /// </summary>
    public class WsrtSectionCellCollection : Dictionary<string, WsrtSectionColumnDefaultCell>
    {
        /// <summary>
        /// Ячейка графы с кодом code, либо null
        /// </summary>
        public WsrtSectionColumnDefaultCell GetByCode(string code)
        {
            WsrtSectionColumnDefaultCell cell;
            return TryGetValue(code, out cell) ? cell : null;
        }
    }

    /// <summary>
    /// Графа раздела шаблона
    /// </summary>
    public class WsrtSectionColumn
    {
        /// <summary> Код графы </summary>
        public string Code { get; set; }

        /// <summary> Наименование графы </summary>
        public string Name { get; set; }

        /// <summary> Тип графы </summary>
        public WsrtSectionColumnType ColumnType { get; set; }

        /// <summary> Ячейка графы по умолчанию </summary>
        public WsrtSectionColumnDefaultCell DefaultCell { get; set; } = new WsrtSectionColumnDefaultCell();
    }

    /// <summary>
    /// Ячейка шаблона: режим ввода и значение по умолчанию
    /// </summary>
    public class WsrtSectionColumnDefaultCell
    {
        /// <summary> Режим ввода </summary>
        public WsrtInputType InputType { get; set; }

        /// <summary> Значение по умолчанию </summary>
        public string DefaultValue { get; set; }
    }
}
