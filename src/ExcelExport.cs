/*
 * Turns a report into an Excel workbook in two passes that meet in an ExcelProvider transform.
 * PrepareXmlDocument flattens the report into XML. That XML has a title element of name/value
 * items and one section element per template section; each section holds row elements whose col
 * children are keyed by column code. PrepareExcelTemplate builds a matching workbook with one
 * sheet per template section, holding caption, code and placeholder rows plus marker cells that
 * mirror the report/section/row nesting. FormatDocument saves that workbook as bytes, loads them
 * into the provider as a template and transforms the XML with it; FormatValidationDocument does
 * the same with validation XML plus the report's title element. ReportDatesInfo carries the
 * optional title dates, with DateTime.MinValue meaning absent.
 */
namespace Reports.Export
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    using Aspose.Cells;

    using Draveno.Cyrovel.Websbor.Reports;
    using Draveno.Cyrovel.Websbor.Reports.Formatters;
    using Draveno.Cyrovel.Websbor.Reports.Templates;
    using Draveno.Cyrovel.Websbor.Reports.Validation.Reports;

    using MCDSoft.Data.Squeezer;
    using MCDSoft.Data.Squeezer.Provider.Excel;

    /// <summary>
    /// Утилита для экспорта отчёта в Excel-формат
    /// </summary>
    public static class ExcelExport
    {
        #region Константы

        /// <summary> Индекс строки подписей колонок </summary>
        private const int CAPTION_ROW_INDEX = 3;

        /// <summary> Индекс строки кодов колонок </summary>
        private const int CODE_ROW_INDEX = 4;

        /// <summary> Индекс строки данных </summary>
        private const int DATA_ROW_INDEX = 6;

        /// <summary> Формат дат для печати </summary>
        private const string DATE_FORMAT = "dd.MM.yyyy";

        #endregion Константы

        #region Подготовка формата XML-документа

        /// <summary>
        ///     Создает узел элемента титульного листа
        /// </summary>
        /// <param name="xmlDoc">Xml-документ</param>
        /// <param name="name">Имя элемента</param>
        /// <param name="value">Значение элемента</param>
        /// <param name="caption">Подпись элемента</param>
        /// <returns>Узел со значением в xml элемента</returns>
        private static XmlElement CreateReportNode(System.Xml.XmlDocument xmlDoc, string name, string value, string caption)
        {
            // Builds a generic item element for the fixed title entries. Name and value are always
            // set, while caption is written only when non-empty, so entries without a caption
            // carry no caption attribute at all.
            XmlElement node = (XmlElement)xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "item", null);

            node.SetAttribute("name", name);
            node.SetAttribute("value", value);

            if (!string.IsNullOrEmpty(caption))
            {
                node.SetAttribute("caption", caption);
            }

            return node;
        }

        /// <summary>
        /// Преобразует документ в XML-формат
        /// </summary>
        /// <param name="report">анализируемый отчёт</param>
        /// <param name="mail">Адрес почтового ящика респондента</param>
        /// <param name="datesInfo">Даты создания, поступления и архивации отчёта</param>
        /// <param name="titleonly">признак того, что нужно сформировать только титульник (для отчёта по ошибкам валидации)</param>
        /// <returns> Xml-документ Xml-документа</returns>
        private static System.Xml.XmlDocument PrepareXmlDocument(WsrReport report, string mail, ReportDatesInfo datesInfo, bool titleonly)
        {
            // Builds the whole document in memory: root report element, one title element, then,
            // unless titleonly is set, one section element per template section in template order.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateElement("report"));

            // Пишем шифр отчёта как атрибут в корневой узел
            xmlDoc.DocumentElement.SetAttribute("shifr", report.Shifr);

            // Fixed title entries come first, in this order: mail, periodicity, period, form name,
            // form code, then the dates.
            XmlElement titleElement = xmlDoc.CreateElement("title");
            titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.AbonentAddressField, mail, null));
            titleElement.AppendChild(
                CreateReportNode(xmlDoc, ExportConstants.PeriodicityNameField, PeriodFormatter.GetPeriodTypeCaptionMale(report.PeriodType), null));
            titleElement.AppendChild(
                CreateReportNode(xmlDoc, ExportConstants.PeriodNameField, PeriodFormatter.GetPeriodForCaption(report.PeriodType, report.PeriodNumber, report.Year), null));
            titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.FormNameField, report.Template.Name, null));
            // Okud is padded to seven digits, so 612 becomes "0000612"; FormatValidationDocument
            // uses the same padding.
            titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.FormCodeField, report.Template.Okud.ToString("0000000"), null));

            // Даты актуальности и поступления отчёта
            titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.ReceivedDateField, datesInfo.Update.ToString("dd MMMM yyyy год"), null));
            // Update is written unconditionally with a month name from the current culture. The
            // three dates below use DateTime.MinValue as "not set" and are skipped then;
            // ReportDatesInfo starts them at that value.
            if (datesInfo.Create != DateTime.MinValue)
            {
                titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.CreatedDateField, datesInfo.Create.ToString(DATE_FORMAT), ExportConstants.CreatedDateCaption));
            }

            if (datesInfo.LastReceived != DateTime.MinValue)
            {
                titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.SsoReceivedDateField, datesInfo.LastReceived.ToString(DATE_FORMAT), ExportConstants.ReceivedDateCaption));
            }

            if (datesInfo.Archived != DateTime.MinValue)
            {
                titleElement.AppendChild(CreateReportNode(xmlDoc, ExportConstants.ArchivedDateField, datesInfo.Archived.ToString(DATE_FORMAT), ExportConstants.ArchivedDateCaption));
            }

            // Элементы титульного листа отчёта
            foreach (WsrTitleItem item in report.TitleItems)
            {
                // Report title items follow the fixed ones; caption comes from the matching
                // template item and is left out when there is none.
                XmlElement node = xmlDoc.CreateElement("item");
                node.SetAttribute("name", item.Name);
                if (item.TemplateTitleItem != null)
                {
                    node.SetAttribute("caption", item.TemplateTitleItem.Name);
                }

                node.SetAttribute("value", item.Value);
                titleElement.AppendChild(node);
            }

            xmlDoc.DocumentElement.AppendChild(titleElement);

            // в случае, когда разделы не требуются, пропускаем генерацию
            if (titleonly)
            {
                // Title-only output is what FormatValidationDocument asks for, and it then takes
                // just the title node from this document.
                return xmlDoc;
            }

            // данные разделов
            foreach (WsrtSection templateSection in report.Template.Sections)
            {
                XmlElement sectionElement = xmlDoc.CreateElement("section");

                // The report section is looked up by the template section's code, so only sections
                // defined in the template are exported, in the template's order.
                WsrSection section = report.Sections.GetByCode(templateSection.Code);

                sectionElement.SetAttribute("code", templateSection.Code.ToString());
                sectionElement.SetAttribute("name", templateSection.Name);

                foreach (WsrtSectionRow templateRow in templateSection.Rows)
                {
                    XmlElement rowElement = xmlDoc.CreateElement("row");
                    // Group rows become one row element carrying only code and name; Simple and
                    // Multiline rows are expanded into one row element per report row.
                    switch (templateRow.RowType)
                    {
                        case WsrtSectionRowType.Group:
                            if (templateRow.Code.HasValue)
                            {
                                rowElement.SetAttribute("code", templateRow.Code.ToString());
                            }

                            rowElement.SetAttribute("name", templateRow.Name);
                            break;
                        case WsrtSectionRowType.Simple:
                        case WsrtSectionRowType.Multiline:
                            // A data row without a code has no report rows to look up, so it
                            // starts from an empty list and falls through to the row built from
                            // the template below.
                            WsrSectionRow[] rows = templateRow.Code.HasValue ? section.Rows.GetByCode(templateRow.Code.Value) : new WsrSectionRow[0];

                            // Удаляем пустые строки у многострочной строки
                            List<WsrSectionRow> correctRows = new List<WsrSectionRow>();
                            foreach (WsrSectionRow wsrSectionRow in rows)
                            {
                                // Empty report rows are dropped only for Multiline rows, while a
                                // Simple row keeps its entries even if empty. Example: a Multiline
                                // row with three entries, one of them empty, yields two row
                                // elements.
                                if (!wsrSectionRow.IsEmpty || templateRow.RowType != WsrtSectionRowType.Multiline)
                                {
                                    correctRows.Add(wsrSectionRow);
                                }
                            }

                            // Для многострочного должна остаться минимальная запись из шаблона
                            if (correctRows.Count == 0)
                            {
                                // В простую строку записей загруженных в отчёт могло и не быть.
                                correctRows.Add(section.AddRow(templateRow));
                            }

                            // rowElement is reused. Each report row fills it, appends it to the
                            // section, then replaces it with a fresh element; the last fresh
                            // element has no attributes and is skipped by the HasAttributes check
                            // after the switch.
                            foreach (WsrSectionRow row in correctRows)
                            {
                                if (templateRow.Code.HasValue)
                                {
                                    rowElement.SetAttribute("code", templateRow.Code.ToString());
                                }

                                // Multiline rows use their own caption when one is set and fall
                                // back to the template row name; Simple rows always use the
                                // template name.
                                string caption = row.GetCaptionForMultiLine();
                                rowElement.SetAttribute(
                                    "name", templateRow.RowType == WsrtSectionRowType.Multiline ? string.IsNullOrEmpty(caption) ? templateRow.Name : caption : templateRow.Name);
                                // Specifics are written as s1, s2, s3 and stop at the first empty
                                // one. If s2 is empty, s3 is not written even when it has a value.
                                for (int specIndex = 1; specIndex <= 3; specIndex++)
                                {
                                    string spec = row.GetSpecific(specIndex);

                                    if (string.IsNullOrEmpty(spec))
                                    {
                                        break;
                                    }

                                    rowElement.SetAttribute("s" + specIndex, spec);
                                }

                                foreach (WsrtSectionColumn templateCol in templateSection.Columns)
                                {
                                    // Multiline columns get no col element; the Excel template
                                    // shows them through the row's name and code attributes
                                    // instead.
                                    if (templateCol.ColumnType != WsrtSectionColumnType.Multiline)
                                    {
                                        // Cell settings come from the row's own cell for this
                                        // column code when the row defines one, otherwise from the
                                        // column's default cell.
                                        WsrtSectionColumnDefaultCell templateColumnCell = templateRow.Cells == null
                                                                                              ? templateCol.DefaultCell
                                                                                              : templateRow.Cells.GetByCode(templateCol.Code) ?? templateCol.DefaultCell;

                                        WsrSectionCol col = row.Cols.GetByCode(templateCol.Code);
                                        // A column missing from the report row yields a null
                                        // value, which the default-value rule below then handles.
                                        string value = col == null ? null : col.Value;

                                        XmlElement colElement = xmlDoc.CreateElement("col");
                                        colElement.SetAttribute("code", templateCol.Code);

                                        // Если нету значения, но есть значение по умолчанию для колонки и она вводимая, то пишем его
                                        colElement.SetAttribute(
                                            "value", templateColumnCell.InputType != WsrtInputType.Readwrite ? value : (value ?? templateColumnCell.DefaultValue));

                                        rowElement.AppendChild(colElement);
                                    }
                                }

                                sectionElement.AppendChild(rowElement);
                                rowElement = xmlDoc.CreateElement("row");
                            }

                            break;
                    }

                    // This appends Group rows, whose element was filled once in the switch; for
                    // data rows it only sees the empty fresh element and skips it.
                    if (rowElement.HasAttributes)
                    {
                        sectionElement.AppendChild(rowElement);
                    }
                }

                xmlDoc.DocumentElement.AppendChild(sectionElement);
            }

            return xmlDoc;
        }

        #endregion Подготовка формата XML-документа

        #region Подготовка формата Excel-шаблона и придание форматирования итоговому документу

        /// <summary>
        /// Подготавливает страницу Excel для отображения
        /// </summary>
        /// <param name="template">шаблон отчёта</param>
        /// <param name="excelTemplate">Путь к файлу шаблона Excel</param>
        /// <returns>Готовый Excel-документ</returns>
        private static Workbook PrepareExcelTemplate(WsrtTemplate template, string excelTemplate)
        {
            Workbook workbook;
            // A template path that is empty or points to no existing file falls back to the
            // embedded ReportTemplate.xls resource. The stream is only needed while the Workbook
            // constructor reads it.
            using (Stream stream = !string.IsNullOrEmpty(excelTemplate) && File.Exists(excelTemplate)
                                       ? File.OpenRead(excelTemplate)
                                       : Assembly.GetExecutingAssembly().GetManifestResourceStream("Reports.Export.Resources.ReportTemplate.xls"))
            {
                workbook = new Workbook(stream);
            }

            // The title sheet is looked up by name and is the source of print settings for every
            // section sheet, so the template must contain a sheet with that name.
            Worksheet titleSheet = workbook.Worksheets["Титул"];

            // Puts LightGray into palette slot 55 so that the LightGray fill set by SetStyle has a
            // matching palette entry in the workbook.
            workbook.ChangePalette(System.Drawing.Color.LightGray, 55);

            // Печатаем данные всех разделов
            foreach (WsrtSection templateSection in template.Sections)
            {
                int col = 1;
                // Add appends a sheet at the end and Move shifts it one place left, so each
                // section sheet lands before whatever sheet was last. Section sheets therefore
                // keep template order, and the template's last sheet stays last.
                int sheetIndex = workbook.Worksheets.Add();

                Worksheet sheet = workbook.Worksheets[sheetIndex];

                sheet.Move(sheetIndex - 1);

                // Устанавливаем параметры печати для страниц с данными как для титульного листа
                SetPageSetup(titleSheet.PageSetup, sheet.PageSetup);

                // Правим название раздела, чтобы избавиться от запрещенных символов в Excel
                string repairedName = templateSection.Name;
                foreach (char c in ":/?*[]")
                {
                    repairedName = repairedName.Replace(c, '_');
                }

                // Даем название странице на основе названия раздела. Максимальная длина таблиц в Excel = 31 символ !
                string name = repairedName.Substring(0, Math.Min(30, repairedName.Length));
                // Names are cut to 30 characters. When setting the name throws, the next try uses
                // 27 characters plus "_" and a two-digit counter, from "_01" up to "_29", still 30
                // characters; after 30 failed tries the sheet keeps the name Add gave it.
                for (int i = 0; i < 30; i++)
                {
                    try
                    {
                        sheet.Name = name;
                        break;
                    }
                    catch
                    {
                        // Такое имя уже существует
                        name = repairedName.Substring(0, Math.Min(27, repairedName.Length)) + "_" + (i + 1).ToString("00");
                    }
                }

                // index counts Multiline columns: the first shows the row name placeholder, the
                // second the row code, and later ones get only caption and code. Data columns
                // start at column 1, leaving column 0 empty.
                int index = 0;
                foreach (WsrtSectionColumn templateCol in templateSection.Columns)
                {
                    if (templateCol.ColumnType == WsrtSectionColumnType.Multiline)
                    {
                        sheet.Cells[CAPTION_ROW_INDEX, col].PutValue(templateCol.Name);
                        sheet.Cells[CODE_ROW_INDEX, col].PutValue(templateCol.Code);
                        if (index == 0)
                        {
                            sheet.Cells[DATA_ROW_INDEX, col].PutValue("[@name]");
                        }

                        if (index == 1)
                        {
                            sheet.Cells[DATA_ROW_INDEX, col].PutValue("[@code]");
                        }

                        index++;
                    }
                    else
                    {
                        sheet.Cells[CAPTION_ROW_INDEX, col].PutValue(templateCol.Name);
                        sheet.Cells[CODE_ROW_INDEX, col].PutValue(templateCol.Code);
                        // Other columns get a placeholder selecting the value of the col element
                        // with the same code; for code "3" it reads [col[@code="3"]/@value].
                        sheet.Cells[DATA_ROW_INDEX, col].PutValue(string.Format("[col[@code=\"{0}\"]/@value]", templateCol.Code));
                    }

                    // Caption and code cells are styled as headers, while the data placeholder
                    // gets plain borders and wrapping.
                    SetStyle(sheet.Cells[CAPTION_ROW_INDEX, col], true);
                    SetStyle(sheet.Cells[CODE_ROW_INDEX, col], true);
                    SetStyle(sheet.Cells[DATA_ROW_INDEX, col], false);
                    col++;
                }

                // After the loop col is one past the last data column, and adding 2 leaves two
                // spare columns before the marker column. Example: 5 template columns end at col
                // 6, so markers go to column 8 and the title merge spans columns 1 to 5 (col - 3 =
                // 5 cells).
                col += 2;

                // Обработка метатегов
                sheet.Cells[0, col].PutValue("<report>");
                sheet.Cells[1, col].PutValue("<section[@code='" + templateSection.Code + "']>");
                sheet.Cells[2, 1].PutValue(templateSection.Name);
                sheet.Cells.Merge(2, 1, 1, col - 3);

                SetStyle(sheet.Cells[2, 1], true);
                SetStyle(sheet.Cells[2, col - 3], true);
                // The <row> and </row> markers sit on rows 5 and 7 around placeholder row 6. The
                // report and section markers wrap rows 0 to 9, matching the report/section/row
                // nesting of the XML.
                sheet.Cells[5, col].PutValue("<row>");
                sheet.Cells[7, col].PutValue("</row>");
                sheet.Cells[8, col].PutValue("</section>");
                sheet.Cells[9, col].PutValue("</report>");

                // Column sizes depend on col, so this runs after the marker column is known.
                SetSizeCell(sheet.Cells, col, sheet.PageSetup);

                // Row heights are fitted after widths are set, since the height of wrapped text
                // depends on column width.
                sheet.AutoFitRow(CAPTION_ROW_INDEX);
                sheet.AutoFitRow(2);
            }

            return workbook;
        }

        /// <summary>
        /// Устанавливает стилистику для ячейки
        /// </summary>
        /// <param name="cell">Ячейка Excel-документа</param>
        /// <param name="isTitle">Признак того, что это шапка таблицы</param>
        private static void SetStyle(Cell cell, bool isTitle)
        {
            // Every cell gets thin borders on all four sides and text wrapping. Header cells also
            // get bold, centered text on a solid LightGray fill; changes take effect only when the
            // style is passed back to the cell.
            Style style = cell.GetStyle();
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            style.IsTextWrapped = true;

            if (isTitle)
            {
                style.Font.IsBold = true;
                style.BackgroundColor = System.Drawing.Color.LightGray;
                style.ForegroundColor = System.Drawing.Color.LightGray;
                style.HorizontalAlignment = TextAlignmentType.Center;
                style.VerticalAlignment = TextAlignmentType.Center;
                style.Pattern = BackgroundType.Solid;
            }

            cell.SetStyle(style);
        }

        /// <summary>
        /// Устанавливает стандартные размеры ячеек
        /// </summary>
        /// <param name="cells">Ячейки Excel</param>
        /// <param name="col">Количество колонок</param>
        /// <param name="ps">Тип страницы</param>
        private static void SetSizeCell(Cells cells, int col, PageSetup ps)
        {
            // A4 sheets are sized to the printable width: paper width in millimetres minus both
            // margins times 10, then converted to inches. Example: portrait with margins 2 and 2
            // gives (210 - 40) / 25.4 ≈ 6.69 in, so column 1 gets about 2.01 in and column 2 about
            // 0.54 in.
            if (ps.PaperSize == PaperSizeType.PaperA4)
            {
                // Ширина листа А4 в миллиметрах
                double width = (ps.Orientation == PageOrientationType.Landscape) ? 297 : 210;

                // Избавляемся от полей страницы (переводим в дюймы)
                width -= (ps.RightMargin + ps.LeftMargin) * 10;
                width /= 25.4;

                cells.SetRowHeight(CAPTION_ROW_INDEX, 50);
                // Column 0 and the two spare columns before the marker column are set to zero
                // width.
                cells.SetColumnWidth(0, 0);

                cells.SetColumnWidth(col - 1, 0);
                cells.SetColumnWidth(col - 2, 0);

                // Первая колонка - название строки, Вторая - код и остальное делится поровну
                cells.SetColumnWidthInch(1, (width / 100) * 30);
                cells.SetColumnWidthInch(2, (width / 100) * 8);

                // Делим ширину не на колличество ячеек (хотя, можно и так, но тогда требуется еще процент ухода за поля)
                double colWidth = width * 0.55 / (col - 1 - 4);
                for (int i = 3; i <= col - 3; i++)
                {
                    cells.SetColumnWidthInch(i, colWidth);
                }
            }
            else
            {
                // Other paper sizes get fixed widths, and every column from 3 to col, including
                // the spare and marker columns, gets width 25.
                cells.SetRowHeight(CAPTION_ROW_INDEX, 52);
                cells.SetColumnWidth(0, 2);
                cells.SetColumnWidth(1, 40);
                cells.SetColumnWidth(2, 7.4);
                for (int i = 3; i <= col; i++)
                {
                    cells.SetColumnWidth(i, 25);
                }
            }
        }

        /// <summary>
        /// Установка параметров печати листа
        /// </summary>
        /// <param name="src">Источник параметров печати</param>
        /// <param name="dst">Параметры печати листа, которым устанавливаются значения</param>
        private static void SetPageSetup(PageSetup src, PageSetup dst)
        {
            // Copies print settings field by field from the title sheet, so section sheets print
            // with the same paper, margins, headers and footers.
            dst.BlackAndWhite = src.BlackAndWhite;
            dst.CenterHorizontally = src.CenterHorizontally;
            dst.CenterVertically = src.CenterVertically;
            dst.FitToPagesTall = src.FitToPagesTall;
            dst.FitToPagesWide = src.FitToPagesWide;
            dst.Zoom = src.Zoom;
            dst.Orientation = src.Orientation;
            dst.PaperSize = src.PaperSize;
            dst.Order = src.Order;

            dst.TopMargin = src.TopMargin;
            dst.BottomMargin = src.BottomMargin;
            dst.LeftMargin = src.LeftMargin;
            dst.RightMargin = src.RightMargin;
            dst.HeaderMargin = src.HeaderMargin;
            dst.FooterMargin = src.FooterMargin;

            // Indexes 0 to 2 cover the three header and footer sections.
            for (int i = 0; i < 3; i++)
            {
                // Нельзя устанавливать Null значения в настройках печати, поэтому проверяем
                if (src.GetHeader(i) != null)
                {
                    dst.SetHeader(i, src.GetHeader(i));
                }

                if (src.GetFooter(i) != null)
                {
                    dst.SetFooter(i, src.GetFooter(i));
                }
            }

            dst.PrintDraft = src.PrintDraft;
            dst.FirstPageNumber = src.FirstPageNumber;
            dst.PaperSize = src.PaperSize;
            dst.PrintArea = src.PrintArea;
            dst.PrintComments = src.PrintComments;
            dst.PrintErrors = src.PrintErrors;
            dst.PrintGridlines = src.PrintGridlines;
            dst.PrintHeadings = src.PrintHeadings;
            dst.PrintTitleColumns = src.PrintTitleColumns;
            dst.PrintTitleRows = src.PrintTitleRows;
        }

        #endregion Подготовка формата Excel-шаблона и придание форматирования итоговому документу

        #region Форматирование Excel

        /// <summary>
        /// Форматирует документ в Excel-формат
        /// </summary>
        /// <param name="report">анализируемый отчёт</param>
        /// <param name="mail">Адрес почтового ящика респондента</param>
        /// <param name="datesInfo">Даты создания, поступления и архивации отчёта</param>
        /// <param name="excelTemplate">Путь к файлу шаблона Excel</param>
        /// <returns>Excel-документ</returns>
        public static Workbook FormatDocument(WsrReport report, string mail, ReportDatesInfo datesInfo, string excelTemplate)
        {
            // The XML and the template are both built from report.Template, so their section and
            // column codes line up.
            System.Xml.XmlDocument xmlDoc = PrepareXmlDocument(report, mail, datesInfo, false);
            Workbook templateWorkbook = PrepareExcelTemplate(report.Template, excelTemplate);

            // The provider takes its template as bytes, so the workbook is saved to a stream and
            // copied into an array. OpenTemplate is called only when Read returned the full stream
            // length.
            ExcelProvider provider = new ExcelProvider();
            // Заливаем кусок нашего шаблона
            using (MemoryStream stream = templateWorkbook.SaveToStream())
            {
                byte[] bytes = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                int size = stream.Read(bytes, 0, (int)stream.Length);
                if (size == stream.Length)
                {
                    provider.OpenTemplate(bytes);
                }
            }

            // Transform fills the loaded template with the XML and returns a new workbook.
            Workbook resultWorkbook = provider.Transform(xmlDoc);

            // Rows are refitted on every worksheet except the first and the last. OnlyAuto = false
            // lets the fitter change all rows, not only those with automatic height.
            for (int i = 1; i < resultWorkbook.Worksheets.Count - 1; i++)
            {
                Worksheet sheet = resultWorkbook.Worksheets[i];
                AutoFitterOptions autoFitterOptions = new AutoFitterOptions();
                autoFitterOptions.OnlyAuto = false;
                sheet.AutoFitRows(autoFitterOptions);
            }

            return resultWorkbook;
        }

        /// <summary>
        /// Форматирует документ ошибок валидации в Excel-формат
        /// </summary>
        /// <param name="report">анализируемый отчёт</param>
        /// <param name="reportName">название отчёта</param>
        /// <param name="excelTemplate">Путь к файлу шаблона Excel</param>
        /// <returns>Excel-документ</returns>
        public static Workbook FormatValidationDocument(WsrReport report, string reportName, string excelTemplate)
        {
            // The validation XML comes from report.Validate(). When it has a root element, that
            // root gets the form's attributes and a copy of the report's title element.
            ReportValidationResult validateResult = report.Validate();

            System.Xml.XmlDocument xmlDoc = validateResult.SerializeToXml();

            if (xmlDoc.DocumentElement != null)
            {
                xmlDoc.DocumentElement.SetAttribute("reportName", reportName);
                xmlDoc.DocumentElement.SetAttribute("okud", report.Template.Okud.ToString("0000000"));
                xmlDoc.DocumentElement.SetAttribute("name", report.Template.Name);
                // templateName joins the padded code and the name, so Okud 612 with name "Form"
                // gives "0000612 - Form".
                xmlDoc.DocumentElement.SetAttribute("templateName", string.Format("{0:0000000} - {1}", report.Template.Okud, report.Template.Name));
                xmlDoc.DocumentElement.SetAttribute("period", PeriodFormatter.GetPeriodForCaption(report.PeriodType, report.PeriodNumber, report.Year));

                // Формируем только титульник
                System.Xml.XmlDocument mainData = PrepareXmlDocument(report, null, new ReportDatesInfo(), true);

                // добавляем титульник в общий документ
                System.Xml.XmlNode titleNode = xmlDoc.ImportNode(mainData.SelectSingleNode("//title"), true);
                // ImportNode copies the title into this document, because a node from another
                // XmlDocument cannot be appended directly. The default ReportDatesInfo used for it
                // leaves out the created, last-received and archived entries.
                xmlDoc.DocumentElement.AppendChild(titleNode);
            }

            // Готовим шаблон
            using (Stream stream = !string.IsNullOrEmpty(excelTemplate) && File.Exists(excelTemplate)
                                       ? File.OpenRead(excelTemplate)
                                       : Assembly.GetExecutingAssembly().GetManifestResourceStream("Reports.Export.Resources.Validation.xls"))
            {
                // заливаем шаблон в трансформер
                ExcelProvider provider = new ExcelProvider();
                // The stream is loaded into a Workbook and saved again to get the bytes
                // OpenTemplate takes, with the same full-length check as FormatDocument. No
                // section sheets are generated here, so the validation template must already hold
                // its layout.
                Workbook tempWorkbook = new Workbook(stream);

                using (MemoryStream memoryStream = tempWorkbook.SaveToStream())
                {
                    byte[] bytes = new byte[memoryStream.Length];
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    int size = memoryStream.Read(bytes, 0, (int)memoryStream.Length);
                    if (size == memoryStream.Length)
                    {
                        provider.OpenTemplate(bytes);
                    }
                }

                // применяем к загруженному шаблону данные из xml'я и возвращаем результирующую книжечку. Voila!
                return provider.Transform(xmlDoc);
            }
        }

        #endregion Форматирование Excel

        #region Открытые методы

        /// <summary>
        /// Форматирует отчёт в Excel-формат и возвращает его в виде массива байтов
        /// </summary>
        /// <param name="report">анализируемый отчёт</param>
        /// <param name="eMail">Адрес почтового ящика респондента</param>
        /// <param name="datesInfo">Даты создания, поступления и архивации отчёта</param>
        /// <param name="excelTemplate">Путь к файлу шаблона Excel</param>
        /// <returns>Массив сгенерированных байтов</returns>
        public static byte[] FormatDocumentToByte(WsrReport report, string eMail, ReportDatesInfo datesInfo, string excelTemplate)
        {
            // Builds the workbook through FormatDocument and returns the saved stream's contents;
            // ToArray copies the whole buffer regardless of stream position.
            Workbook workbook = FormatDocument(report, eMail, datesInfo, excelTemplate);
            return workbook.SaveToStream().ToArray();
        }

        #endregion Открытые методы
    }

    /// <summary>
    /// Holds the four dates shown on the title. DateTime.MinValue marks a date as absent, and
    /// PrepareXmlDocument checks for it on Create, LastReceived and Archived.
    /// </summary>
    public class ReportDatesInfo
    {
        #region Поля и свойства

        /// <summary>
        /// Первоначальная дата поступления отчёта в WSR (извлекается из первой версии)
        /// </summary>
        public DateTime Create { get; set; }

        /// <summary>
        /// Дата последнего изменения отчёта в WSR (извлекается из последней версии)
        /// </summary>
        public DateTime LastReceived { get; set; }

        /// <summary>
        /// Дата поступление отчёта в ДО (извлекается из хранилища отчетов)
        /// </summary>
        public DateTime Update { get; set; }

        /// <summary>
        /// Дата архивации отчёта в электронный архив
        /// </summary>
        public DateTime Archived { get; set; }

        #endregion Поля и свойства

        #region Конструкторы

        /// <summary>
        /// создаёт экземпляр класса
        /// </summary>
        public ReportDatesInfo()
        {
            // Update is not assigned here and keeps the DateTime default, which is also MinValue,
            // yet PrepareXmlDocument always prints it.
            Create = DateTime.MinValue;
            LastReceived = DateTime.MinValue;
            Archived = DateTime.MinValue;
        }

        #endregion Конструкторы
    }
}
