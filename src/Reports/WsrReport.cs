namespace Draveno.Cyrovel.Websbor.Reports
{
    using System.Collections.Generic;

    using Draveno.Cyrovel.Websbor.Reports.Templates;
    using Draveno.Cyrovel.Websbor.Reports.Validation.Reports;

    /// <summary>
    /// Вид отчётного периода
    /// </summary>
    public enum PeriodType
    {
        Year,
        HalfYear,
        Quarter,
        Month
    }

    /// <summary>
    /// Отчёт, поданный по шаблону
    /// </summary>
    public class WsrReport
    {
        #region Конструкторы

        /// <summary>
        /// Создаёт отчёт с пустым разделом на каждый раздел шаблона
        /// </summary>
        public WsrReport(WsrtTemplate template)
        {
            Template = template;
            foreach (WsrtSection templateSection in template.Sections)
            {
                Sections.Add(new WsrSection { Code = templateSection.Code });
            }
        }

        #endregion Конструкторы

        #region Поля и свойства

        /// <summary> Шаблон отчёта </summary>
        public WsrtTemplate Template { get; private set; }

        /// <summary> Шифр отчёта </summary>
        public string Shifr { get; set; }

        /// <summary> Вид отчётного периода </summary>
        public PeriodType PeriodType { get; set; }

        /// <summary> Номер периода в году </summary>
        public int PeriodNumber { get; set; }

        /// <summary> Отчётный год </summary>
        public int Year { get; set; }

        /// <summary> Элементы титульного листа </summary>
        public List<WsrTitleItem> TitleItems { get; } = new List<WsrTitleItem>();

        /// <summary> Разделы отчёта </summary>
        public WsrSectionCollection Sections { get; } = new WsrSectionCollection();

        #endregion Поля и свойства

        #region Проверка

        /// <summary>
        /// Проверяет записи каждого раздела по разделу шаблона
        /// </summary>
        public ReportValidationResult Validate()
        {
            ReportValidationResult result = new ReportValidationResult();
            foreach (WsrtSection templateSection in Template.Sections)
            {
                List<int?> simpleCodes = new List<int?>();
                foreach (WsrSectionRow row in Sections.GetByCode(templateSection.Code).Rows)
                {
                    WsrtSectionRow templateRow = templateSection.Rows.Find(r => r.Code == row.Code);
                    if (templateRow == null || templateRow.RowType == WsrtSectionRowType.Group)
                    {
                        result.Add(templateSection.Code, row.Code, null,
                            templateRow == null ? "Строка отсутствует в шаблоне раздела" : "Группирующая строка не содержит данных");
                        continue;
                    }

                    if (templateRow.RowType == WsrtSectionRowType.Simple)
                    {
                        if (simpleCodes.Contains(row.Code))
                        {
                            result.Add(templateSection.Code, row.Code, null, "Повторная запись простой строки");
                        }

                        simpleCodes.Add(row.Code);
                    }

                    foreach (WsrSectionCol col in row.Cols)
                    {
                        WsrtSectionColumn templateCol = templateSection.Columns.Find(c => c.Code == col.Code);
                        if (templateCol == null)
                        {
                            result.Add(templateSection.Code, row.Code, col.Code, "Графа отсутствует в шаблоне раздела");
                            continue;
                        }

                        WsrtSectionColumnDefaultCell cell = (templateRow.Cells == null ? null : templateRow.Cells.GetByCode(col.Code)) ?? templateCol.DefaultCell;
                        if (cell.InputType == WsrtInputType.Readonly && !string.IsNullOrEmpty(col.Value))
                        {
                            result.Add(templateSection.Code, row.Code, col.Code, "Значение в ячейке, закрытой для ввода");
                        }
                    }
                }
            }

            return result;
        }

        #endregion Проверка
    }

    /// <summary>
    /// Элемент титульного листа отчёта
    /// </summary>
    public class WsrTitleItem
    {
        /// <summary> Имя элемента </summary>
        public string Name { get; set; }

        /// <summary> Значение элемента </summary>
        public string Value { get; set; }

        /// <summary> Элемент титульного листа шаблона, либо null </summary>
        public WsrtTitleItem TemplateTitleItem { get; set; }
    }
}
