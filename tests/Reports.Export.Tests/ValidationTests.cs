/*
 * Checks report validation and its Excel protocol. One test breaks rules with Program.BreakRules
 * and reads the protocol's header rows and last error rows through ExcelExportTests.ReadRows. The
 * other starts from a report that has no errors. It applies each broken rule to its own fresh
 * report and expects exactly that rule's message.
 */
namespace Reports.Export.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Draveno.Cyrovel.Websbor.Reports;
    using Draveno.Cyrovel.Websbor.Reports.Templates;

    using Reports.Export.Example;

    using Xunit;

    /// <summary>
    /// Проверка отчёта и протокол проверки в Excel
    /// </summary>
    public class ValidationTests
    {
        [Fact]
        public void FormatValidationDocument_WritesHeaderAndOneRowPerError()
        {
            WsrReport report = Program.CreateReport(Program.CreateTemplate());
            Program.BreakRules(report);

            List<string> names;
            List<string> rows = ExcelExportTests.ReadRows(ExcelExport.FormatValidationDocument(report, "Отчёт 1", null), 0, out names);
            // Row 0 is left out. The next four rows give the form, the period, the report name
            // passed in, and the respondent.
            Assert.Equal(
                new[] { "Форма|0000612 - Сведения о численности работников", "Период|январь 2024 г.", "Отчёт|Отчёт 1", "Респондент|ООО \"Ромашка\"" },
                rows.GetRange(1, 4));
            // Each error row holds the section code, row code, column code and message. The column
            // code is empty for errors about a whole row, as for row 999.
            Assert.Equal(
                new[]
                {
                    "1|103|2|Значение в ячейке, закрытой для ввода", "1|999||Строка отсутствует в шаблоне раздела",
                    "1|101||Повторная запись простой строки", "1|102|9|Графа отсутствует в шаблоне раздела"
                },
                rows.GetRange(rows.Count - 4, 4));
        }

        [Fact]
        public void Validate_GivesAnErrorForEachBrokenRuleAndNoneForAKeptTemplate()
        {
            WsrtTemplate template = Program.CreateTemplate();
            // This check runs on the unchanged template, so every error asserted below comes from
            // its rule alone.
            Assert.Empty(Program.CreateReport(template).Validate().Errors);

            // Row 102's own cell of column 1 is closed for input, though the column is open.
            template.Sections[0].Rows[2].Cells = new WsrtSectionCellCollection { { "1", new WsrtSectionColumnDefaultCell { InputType = WsrtInputType.Readonly } } };
            Tuple<string, Action<WsrSection>>[] rules =
            {
                Tuple.Create<string, Action<WsrSection>>("Строка отсутствует в шаблоне раздела", s => s.Rows.Add(new WsrSectionRow { Code = 999 })),
                Tuple.Create<string, Action<WsrSection>>("Группирующая строка не содержит данных", s => s.AddRow(template.Sections[0].Rows[0])),
                Tuple.Create<string, Action<WsrSection>>("Повторная запись простой строки", s => s.AddRow(template.Sections[0].Rows[1])),
                Tuple.Create<string, Action<WsrSection>>("Графа отсутствует в шаблоне раздела", s => s.Rows[0].Cols.Add(new WsrSectionCol { Code = "9", Value = "1" })),
                Tuple.Create<string, Action<WsrSection>>("Значение в ячейке, закрытой для ввода", s => s.Rows[0].Cols.Add(new WsrSectionCol { Code = "2", Value = "1" })),
                Tuple.Create<string, Action<WsrSection>>("Значение в ячейке, закрытой для ввода", s => s.AddRow(template.Sections[0].Rows[2]).Cols.Add(new WsrSectionCol { Code = "1", Value = "1" }))
            };
            // Each rule gets a fresh report from the same, now changed, template, so errors from
            // earlier rules do not carry over. The single-item expected array requires exactly one
            // error per rule.
            foreach (Tuple<string, Action<WsrSection>> rule in rules)
            {
                WsrReport report = Program.CreateReport(template);
                rule.Item2(report.Sections.GetByCode(1));
                Assert.Equal(new[] { rule.Item1 }, report.Validate().Errors.Select(e => e.Message));
            }
        }
    }
}
