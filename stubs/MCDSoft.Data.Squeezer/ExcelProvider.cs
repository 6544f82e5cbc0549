// Stand-in for MCDSoft.Data.Squeezer (a template engine that is not served): fills an .xls template from XML with NPOI.
namespace MCDSoft.Data.Squeezer.Provider.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    using Aspose.Cells;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;

    /// <summary>
    /// Заполняет Excel-шаблон данными XML-документа
    /// </summary>
    public class ExcelProvider
    {
        private byte[] template;

        public void OpenTemplate(byte[] bytes)
        {
            template = bytes;
        }

        /// <summary>
        /// A copy of the template with every sheet filled from the document: the rows of a block are written once
        /// for each node its xpath selects, rows holding a tag are not written.
        /// </summary>
        public Workbook Transform(XmlDocument document)
        {
            HSSFWorkbook source = new HSSFWorkbook(new MemoryStream(template));
            HSSFWorkbook result = new HSSFWorkbook(new MemoryStream(template));

            for (int i = 0; i < source.NumberOfSheets; i++)
            {
                ISheet from = source.GetSheetAt(i);
                ISheet to = result.GetSheetAt(i);
                for (int r = to.LastRowNum; r >= 0; r--)
                {
                    if (to.GetRow(r) != null)
                    {
                        to.RemoveRow(to.GetRow(r));
                    }
                }

                while (to.NumMergedRegions > 0)
                {
                    to.RemoveMergedRegion(0);
                }

                int next = 0;
                Write(ReadBlock(from), from, to, document, ref next);
            }

            MemoryStream stream = new MemoryStream();
            result.Write(stream, true);
            stream.Position = 0;
            return new Workbook(stream);
        }

        /// <summary>
        /// Reads the sheet into a block: row indices and nested blocks, each block with its xpath.
        /// </summary>
        private static Block ReadBlock(ISheet sheet)
        {
            Block root = new Block(null);
            Stack<Block> blocks = new Stack<Block>();
            blocks.Push(root);
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                bool tagged = false;
                foreach (ICell cell in row == null ? new List<ICell>() : row.Cells)
                {
                    string text = cell.CellType == CellType.String ? cell.StringCellValue : null;
                    string xpath = TemplateMarkup.GetOpenTag(text);
                    if (xpath != null)
                    {
                        Block block = new Block(xpath);
                        blocks.Peek().Items.Add(block);
                        blocks.Push(block);
                        tagged = true;
                    }
                    else if (TemplateMarkup.IsCloseTag(text))
                    {
                        blocks.Pop();
                        tagged = true;
                    }
                }

                if (!tagged)
                {
                    blocks.Peek().Items.Add(r);
                }
            }

            return root;
        }

        private static void Write(Block block, ISheet from, ISheet to, XmlNode node, ref int next)
        {
            foreach (object item in block.Items)
            {
                Block inner = item as Block;
                if (inner == null)
                {
                    WriteRow(from, (int)item, to, next++, node);
                    continue;
                }

                foreach (XmlNode child in node.SelectNodes(inner.XPath))
                {
                    Write(inner, from, to, child, ref next);
                }
            }
        }

        private static void WriteRow(ISheet from, int index, ISheet to, int target, XmlNode node)
        {
            IRow source = from.GetRow(index);
            if (source == null)
            {
                return;
            }

            IRow row = to.CreateRow(target);
            row.Height = source.Height;
            foreach (ICell cell in source.Cells)
            {
                ICell written = row.CreateCell(cell.ColumnIndex);
                written.CellStyle = to.Workbook.GetCellStyleAt(cell.CellStyle.Index);
                string xpath = TemplateMarkup.GetMarker(cell.CellType == CellType.String ? cell.StringCellValue : null);
                if (xpath != null)
                {
                    written.SetCellValue(Evaluate(node, xpath));
                }
                else if (cell.CellType == CellType.Numeric)
                {
                    written.SetCellValue(cell.NumericCellValue);
                }
                else if (cell.CellType == CellType.Boolean)
                {
                    written.SetCellValue(cell.BooleanCellValue);
                }
                else if (cell.CellType == CellType.String)
                {
                    written.SetCellValue(cell.StringCellValue);
                }
            }

            foreach (CellRangeAddress region in from.MergedRegions)
            {
                if (region.FirstRow == index && region.LastRow == index)
                {
                    to.AddMergedRegion(new CellRangeAddress(target, target, region.FirstColumn, region.LastColumn));
                }
            }
        }

        /// <summary>
        /// The string value of the xpath at the node.
        /// </summary>
        private static string Evaluate(XmlNode node, string xpath)
        {
            object result = node.CreateNavigator().Evaluate(xpath);
            XPathNodeIterator nodes = result as XPathNodeIterator;
            if (nodes == null)
            {
                return Convert.ToString(result, CultureInfo.InvariantCulture);
            }

            return nodes.MoveNext() ? nodes.Current.Value : string.Empty;
        }

        private class Block
        {
            public Block(string xpath)
            {
                XPath = xpath;
                Items = new List<object>();
            }

            public string XPath { get; private set; }

            public List<object> Items { get; private set; }
        }
    }
}
