/*
 * Builds a two-section template, fills a report from it and writes two .xls files into the folder
 * named by the first argument: the formatted report with its dates, and a validation listing for a
 * second report built from the same template and then altered by BreakRules. Both reports share
 * one template object, but BreakRules only adds or changes records of its own report. The exported
 * report is fully built before the second report exists, so it keeps its own records.
 */
namespace Reports.Export.Example
{
    using System;
    using System.Globalization;
    using System.IO;

    using Draveno.Cyrovel.Websbor.Reports;
    using Draveno.Cyrovel.Websbor.Reports.Templates;

    /// <summary>
    /// Пример: строит шаблон и отчёт и выгружает в папку report.xls и протокол проверки validation.xls
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Точка входа; аргумент - папка для файлов
        /// </summary>
        public static void Main(string[] args)
        {
            // Sets Russian as the current culture, so any formatting during export that reads the
            // current culture follows ru-RU rules.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
            // With no arguments the files go to the working folder.
            string folder = args.Length > 0 ? args[0] : ".";
            // CreateDirectory does nothing for a folder that already exists and also creates any
            // missing parent folders.
            Directory.CreateDirectory(folder);

            WsrtTemplate template = CreateTemplate();
            byte[] report = ExcelExport.FormatDocumentToByte(CreateReport(template), "respondent@example.org", CreateDates(), null);
            File.WriteAllBytes(Path.Combine(folder, "report.xls"), report);

            // A second report is built rather than reusing the first, so the rule-breaking records
            // land only in this copy.
            WsrReport broken = CreateReport(template);
            BreakRules(broken);
            // The stream is disposed by the using block after ToArray has copied its whole
            // contents, whatever the stream's position.
            using (MemoryStream stream = ExcelExport.FormatValidationDocument(broken, "Отчёт 612-01-2024", null).SaveToStream())
            {
                File.WriteAllBytes(Path.Combine(folder, "validation.xls"), stream.ToArray());
            }

            Console.WriteLine("Записаны report.xls и validation.xls в " + Path.GetFullPath(folder));
        }

        /// <summary>
        /// Шаблон из двух разделов
        /// </summary>
        public static WsrtTemplate CreateTemplate()
        {
            WsrtTemplate template = new WsrtTemplate { Name = "Сведения о численности работников", Okud = 612 };

            // Section 1 has two Multiline columns for text and row code, a data column 1 with
            // default "0", and column 2, which is closed for input.
            WsrtSection staff = new WsrtSection { Code = 1, Name = "Раздел 1. Численность" };
            staff.Columns.Add(new WsrtSectionColumn { Code = "А", Name = "Наименование показателя", ColumnType = WsrtSectionColumnType.Multiline });
            staff.Columns.Add(new WsrtSectionColumn { Code = "Б", Name = "Код строки", ColumnType = WsrtSectionColumnType.Multiline });
            // DefaultCell = { ... } is a nested initializer: it sets properties on the cell object
            // that WsrtSectionColumn already creates, rather than assigning a new one.
            staff.Columns.Add(new WsrtSectionColumn { Code = "1", Name = "Человек", DefaultCell = { DefaultValue = "0" } });
            staff.Columns.Add(new WsrtSectionColumn { Code = "2", Name = "Справочно", DefaultCell = { InputType = WsrtInputType.Readonly, DefaultValue = "-" } });
            // Row 100 is a Group row, so Validate reports any record that carries its code.
            staff.Rows.Add(new WsrtSectionRow { Code = 100, Name = "Численность работников", RowType = WsrtSectionRowType.Group });
            staff.Rows.Add(new WsrtSectionRow { Code = 101, Name = "Штатные", RowType = WsrtSectionRowType.Simple });
            staff.Rows.Add(new WsrtSectionRow { Code = 102, Name = "Совместители", RowType = WsrtSectionRowType.Simple });
            // Row 103 is Multiline: a section may hold several records with this code, told apart
            // by their specifics.
            staff.Rows.Add(new WsrtSectionRow { Code = 103, Name = "По должностям", RowType = WsrtSectionRowType.Multiline });
            template.Sections.Add(staff);

            // The name contains : / [ ] ? *, all characters that Excel forbids in sheet names.
            WsrtSection money = new WsrtSection { Code = 2, Name = "Раздел 2: доходы/расходы [тыс. руб.]?*" };
            money.Columns.Add(new WsrtSectionColumn { Code = "А", Name = "Наименование", ColumnType = WsrtSectionColumnType.Multiline });
            money.Columns.Add(new WsrtSectionColumn { Code = "1", Name = "Сумма" });
            money.Rows.Add(new WsrtSectionRow { Code = 201, Name = "Доходы", RowType = WsrtSectionRowType.Simple });
            template.Sections.Add(money);
            return template;
        }

        /// <summary>
        /// Отчёт по шаблону: титул, простые строки и три записи многострочной строки
        /// </summary>
        public static WsrReport CreateReport(WsrtTemplate template)
        {
            // The constructor has already added one empty section per template section, with the
            // same code, so GetByCode(1) and GetByCode(2) below find a section rather than null.
            WsrReport report = new WsrReport(template) { Shifr = "612-01-2024", PeriodType = PeriodType.Month, PeriodNumber = 1, Year = 2024 };
            report.TitleItems.Add(new WsrTitleItem { Name = "name", Value = "ООО \"Ромашка\"", TemplateTitleItem = new WsrtTitleItem { Name = "Респондент" } });
            // This title item has no template item, so its TemplateTitleItem stays null.
            report.TitleItems.Add(new WsrTitleItem { Name = "okpo", Value = "12345678" });

            WsrSection staff = report.Sections.GetByCode(1);
            // Rows[1] is row 101, because index 0 is the group row 100. AddRow copies only the
            // code, so the values are added separately.
            WsrSectionRow row = staff.AddRow(template.Sections[0].Rows[1]);
            row.Cols.Add(new WsrSectionCol { Code = "1", Value = "25" });

            // Rows[3] is row 103. This first record's GetCaptionForMultiLine joins the two
            // specifics as "Инженер, высшая категория".
            row = staff.AddRow(template.Sections[0].Rows[3]);
            row.SetSpecific(1, "Инженер");
            row.SetSpecific(2, "высшая категория");
            row.Cols.Add(new WsrSectionCol { Code = "1", Value = "3" });
            // This record gets no columns and no specifics, so its IsEmpty is true.
            staff.AddRow(template.Sections[0].Rows[3]);
            // The third record of row 103 has a value but no specifics, so its
            // GetCaptionForMultiLine gives an empty string.
            row = staff.AddRow(template.Sections[0].Rows[3]);
            row.Cols.Add(new WsrSectionCol { Code = "1", Value = "7" });

            report.Sections.GetByCode(2).AddRow(template.Sections[1].Rows[0]).Cols.Add(new WsrSectionCol { Code = "1", Value = "1500" });
            return report;
        }

        /// <summary>
        /// Даты создания и архивации заданы, последнего поступления - нет
        /// </summary>
        public static ReportDatesInfo CreateDates()
        {
            return new ReportDatesInfo { Create = new DateTime(2024, 2, 1), Update = new DateTime(2024, 2, 15), Archived = new DateTime(2024, 3, 1) };
        }

        /// <summary>
        /// Нарушает каждое правило проверки по одному разу
        /// </summary>
        public static void BreakRules(WsrReport report)
        {
            WsrSection staff = report.Sections.GetByCode(1);
            // Added straight to Rows, not through AddRow. Code 999 has no template row, so
            // Validate reports "Строка отсутствует в шаблоне раздела".
            staff.Rows.Add(new WsrSectionRow { Code = 999 });
            // Row 101 is Simple and CreateReport already added one record for it, so this second
            // record gives "Повторная запись простой строки".
            staff.AddRow(report.Template.Sections[0].Rows[1]);
            // Section 1 has no column "9", so Validate reports "Графа отсутствует в шаблоне
            // раздела".
            staff.AddRow(report.Template.Sections[0].Rows[2]).Cols.Add(new WsrSectionCol { Code = "9", Value = "1" });
            // Rows[1] is the first row-103 record (index 0 is the row-101 record). Row 103 has no
            // Cells, so column 2's Readonly default cell applies and the value "5" gives "Значение
            // в ячейке, закрытой для ввода".
            staff.Rows[1].Cols.Add(new WsrSectionCol { Code = "2", Value = "5" });
        }
    }
}
