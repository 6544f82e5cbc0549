/*
 * Checks the Excel export end to end: each test builds a report, calls ExcelExport.FormatDocument
 * and reads the workbook back through ReadRows, which turns each existing sheet row into one
 * string of cell texts joined by "|". The assertions compare these strings and the list of sheet
 * names, so any change in cell layout, sheet naming or text formatting shows up as a string
 * mismatch. The constructor sets the Russian culture first, because the expected texts are
 * Russian.
 */
namespace Reports.Export.Tests
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using Aspose.Cells;

    using Draveno.Cyrovel.Websbor.Reports;
    using Draveno.Cyrovel.Websbor.Reports.Templates;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;

    using Reports.Export.Example;

    using Xunit;

    /// <summary>
    /// Выгрузка отчёта в Excel
    /// </summary>
    public class ExcelExportTests
    {
        public ExcelExportTests()
        {
            // xUnit makes a new instance for each test, so this runs before every test and fixes
            // culture-dependent formatting, such as dates, to the same result on any machine.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
        }

        /// <summary>
        /// Every row of a sheet as its cells' texts joined by "|".
        /// </summary>
        internal static List<string> ReadRows(Workbook workbook, int sheetIndex, out List<string> sheetNames)
        {
            HSSFWorkbook book = new HSSFWorkbook(workbook.SaveToStream());
            sheetNames = new List<string>();
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                sheetNames.Add(book.GetSheetName(i));
            }

            List<string> rows = new List<string>();
            // Enumerating a sheet yields only rows that exist, so skipped rows add no entry and
            // list indices need not match sheet row numbers.
            foreach (IRow row in book.GetSheetAt(sheetIndex))
            {
                List<string> cells = new List<string>();
                // LastCellNum is one past the last cell and -1 for a row with no cells, so such a
                // row gives "". Missing or blank cells add empty texts to keep column positions:
                // "|Штатные|101|25|" has text only in columns 1 to 3.
                for (int c = 0; c < row.LastCellNum; c++)
                {
                    cells.Add(row.GetCell(c) == null ? string.Empty : row.GetCell(c).ToString());
                }

                rows.Add(string.Join("|", cells));
            }

            return rows;
        }

        [Fact]
        public void FormatDocument_WritesTitleSectionsAndLastSheet()
        {
            WsrtTemplate template = Program.CreateTemplate();
            Workbook workbook = ExcelExport.FormatDocument(Program.CreateReport(template), "r@example.org", Program.CreateDates(), "missing.xls");

            List<string> names;
            // The title rows are checked with Contains, so their order and any other rows do not
            // matter; the other two sheets are checked by position.
            List<string> title = ReadRows(workbook, 0, out names);
            Assert.Equal(new[] { "Титул", "Раздел 1. Численность", "Раздел 2_ доходы_расходы _тыс.", "Сведения о поступлении" }, names);
            Assert.Contains("Код формы по ОКУД|0000612", title);
            Assert.Contains("Периодичность|месячный", title);
            Assert.Contains("Отчётный период|январь 2024 г.", title);
            Assert.Contains("Адрес электронной почты респондента|r@example.org", title);
            Assert.Contains("Дата поступления|15 февраля 2024 год", title);
            Assert.Contains("Респондент|ООО \"Ромашка\"", title);

            List<string> section = ReadRows(workbook, 1, out names);
            // Only the last four rows of the first section sheet are compared, so the header rows
            // above them may change.
            Assert.Equal(
                new[] { "|Штатные|101|25|", "|Совместители|102|0|", "|Инженер, высшая категория|103|3|", "|По должностям|103|7|" },
                section.GetRange(section.Count - 4, 4));

            List<string> last = ReadRows(workbook, 3, out names);
            // GetRange(1, Count - 1) skips the first row and requires exactly the two date rows
            // after it.
            Assert.Equal(
                new[] { "Первоначальная дата поступления в систему WEB-сбора|01.02.2024", "Дата последнего поступления отчёта в Электронный архив|01.03.2024" },
                last.GetRange(1, last.Count - 1));
        }

        [Fact]
        public void SheetNames_AreCleanedCutAndMadeUnique()
        {
            WsrtTemplate template = new WsrtTemplate { Name = "Форма", Okud = 1 };
            foreach (string name in new[] { "Раздел: 1/2?*[3]", "Очень длинное наименование раздела формы", "Очень длинное наименование раздела формы" })
            {
                WsrtSection section = new WsrtSection { Code = template.Sections.Count + 1, Name = name };
                section.Columns.Add(new WsrtSectionColumn { Code = "1", Name = "Графа" });
                template.Sections.Add(section);
            }

            List<string> names;
            ReadRows(ExcelExport.FormatDocument(new WsrReport(template), null, new ReportDatesInfo(), null), 0, out names);
            // GetRange(1, 3) skips the title sheet. ':', '/', '?', '*', '[' and ']' each become
            // '_', so "Раздел: 1/2?*[3]" gives "Раздел_ 1_2___3_". A long name is cut to 30
            // characters ("…раз"), and its repeat is cut to 27 with "_01" added, which also gives
            // 30.
            Assert.Equal(new[] { "Раздел_ 1_2___3_", "Очень длинное наименование раз", "Очень длинное наименование _01" }, names.GetRange(1, 3));
        }

        [Fact]
        public void FormatDocument_UsesTheTemplateFileTheCallerNames()
        {
            // A minimal template: A1 of the title sheet holds a "[xpath]" value marker, and a
            // second sheet must stay last.
            HSSFWorkbook book = new HSSFWorkbook();
            IRow row = book.CreateSheet("Титул").CreateRow(0);
            row.CreateCell(0).SetCellValue("[report/@shifr]");
            book.CreateSheet("Конец");
            string path = Path.GetTempFileName();
            using (FileStream stream = File.Create(path))
            {
                book.Write(stream);
            }

            List<string> names;
            // The title sheet has a single row, so title[0] is the marker's filled value.
            List<string> title = ReadRows(ExcelExport.FormatDocument(Program.CreateReport(Program.CreateTemplate()), null, new ReportDatesInfo(), path), 0, out names);
            Assert.Equal("612-01-2024", title[0]);
            Assert.Equal("Конец", names[names.Count - 1]);
        }
    }
}
