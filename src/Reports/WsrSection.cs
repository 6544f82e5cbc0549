namespace Draveno.Cyrovel.Websbor.Reports
{
    using System;
    using System.Collections.Generic;

    using Draveno.Cyrovel.Websbor.Reports.Templates;

    /// <summary>
    /// Раздел отчёта
    /// </summary>
    public class WsrSection
    {
        /// <summary> Код раздела </summary>
        public int Code { get; set; }

        /// <summary> Записи раздела </summary>
        public WsrSectionRowCollection Rows { get; } = new WsrSectionRowCollection();

        /// <summary>
        /// Добавляет пустую запись с кодом строки шаблона
        /// </summary>
        public WsrSectionRow AddRow(WsrtSectionRow templateRow)
        {
            WsrSectionRow row = new WsrSectionRow { Code = templateRow.Code };
            Rows.Add(row);
            return row;
        }
    }

    /// <summary>
    /// Запись раздела отчёта
    /// </summary>
    public class WsrSectionRow
    {
        /// <summary> Специфики записи 1..3 </summary>
        private readonly string[] specifics = new string[3];

        /// <summary> Код строки </summary>
        public int? Code { get; set; }

        /// <summary> Значения граф </summary>
        public WsrSectionColCollection Cols { get; } = new WsrSectionColCollection();

        /// <summary> Нет ни значений, ни специфик </summary>
        public bool IsEmpty
        {
            get { return Cols.TrueForAll(c => string.IsNullOrEmpty(c.Value)) && Array.TrueForAll(specifics, string.IsNullOrEmpty); }
        }

        /// <summary>
        /// Специфика с номером index (1..3), либо null
        /// </summary>
        public string GetSpecific(int index)
        {
            return specifics[index - 1];
        }

        /// <summary>
        /// Задаёт специфику с номером index (1..3)
        /// </summary>
        public void SetSpecific(int index, string value)
        {
            specifics[index - 1] = value;
        }

        /// <summary>
        /// Непустые специфики через запятую
        /// </summary>
        public string GetCaptionForMultiLine()
        {
            return string.Join(", ", Array.FindAll(specifics, s => !string.IsNullOrEmpty(s)));
        }
    }

    /// <summary>
    /// Значение графы записи
    /// </summary>
    public class WsrSectionCol
    {
        /// <summary> Код графы </summary>
        public string Code { get; set; }

        /// <summary> Значение </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// Разделы отчёта
    /// </summary>
    public class WsrSectionCollection : List<WsrSection>
    {
        /// <summary> Раздел с кодом code, либо null </summary>
        public WsrSection GetByCode(int code)
        {
            return Find(s => s.Code == code);
        }
    }

    /// <summary>
    /// Записи раздела
    /// </summary>
    public class WsrSectionRowCollection : List<WsrSectionRow>
    {
        /// <summary> Все записи с кодом строки code по порядку </summary>
        public WsrSectionRow[] GetByCode(int code)
        {
            return FindAll(r => r.Code == code).ToArray();
        }
    }

    /// <summary>
    /// Значения граф записи
    /// </summary>
    public class WsrSectionColCollection : List<WsrSectionCol>
    {
        /// <summary> Значение графы с кодом code, либо null </summary>
        public WsrSectionCol GetByCode(string code)
        {
            return Find(c => c.Code == code);
        }
    }
}
