// Stand-in for Aspose.Cells (a paid library): only the members Reports.Export calls, doing the work on .xls files with NPOI.
namespace Aspose.Cells
{
    using System;
    using System.Drawing;
    using System.IO;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;

    /// <summary>
    /// Книга Excel (.xls)
    /// </summary>
    public class Workbook
    {
        public Workbook(Stream stream)
        {
            Book = new HSSFWorkbook(stream);
            Worksheets = new WorksheetCollection(Book);
        }

        internal HSSFWorkbook Book { get; private set; }

        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>
        /// Sets a colour of the palette; Aspose's index 0..55 is the .xls palette index + 8.
        /// </summary>
        public void ChangePalette(Color color, int index)
        {
            Book.GetCustomPalette().SetColorAtIndex((short)(index + 8), color.R, color.G, color.B);
        }

        public MemoryStream SaveToStream()
        {
            MemoryStream stream = new MemoryStream();
            Book.Write(stream, true);
            stream.Position = 0;
            return stream;
        }
    }

    /// <summary>
    /// Листы книги
    /// </summary>
    public class WorksheetCollection
    {
        private readonly HSSFWorkbook book;

        internal WorksheetCollection(HSSFWorkbook book)
        {
            this.book = book;
        }

        public int Count
        {
            get { return book.NumberOfSheets; }
        }

        public Worksheet this[int index]
        {
            get { return new Worksheet(book, book.GetSheetAt(index)); }
        }

        /// <summary>
        /// The sheet of that name, or null.
        /// </summary>
        public Worksheet this[string name]
        {
            get
            {
                ISheet sheet = book.GetSheet(name);
                return sheet == null ? null : new Worksheet(book, sheet);
            }
        }

        /// <summary>
        /// Adds a sheet at the end and returns its index.
        /// </summary>
        public int Add()
        {
            book.CreateSheet();
            return book.NumberOfSheets - 1;
        }
    }

    /// <summary>
    /// Лист книги
    /// </summary>
    public class Worksheet
    {
        /// <summary> Высота строки текста в пунктах при подборе высоты </summary>
        private const float LINE_HEIGHT = 13;

        private readonly HSSFWorkbook book;

        private readonly ISheet sheet;

        internal Worksheet(HSSFWorkbook book, ISheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
            Cells = new Cells(sheet);
            PageSetup = new PageSetup(book, sheet);
        }

        /// <summary>
        /// Setting a name that another sheet has throws.
        /// </summary>
        public string Name
        {
            get { return sheet.SheetName; }
            set { book.SetSheetName(book.GetSheetIndex(sheet), value); }
        }

        public Cells Cells { get; private set; }

        public PageSetup PageSetup { get; private set; }

        public void Move(int index)
        {
            book.SetSheetOrder(sheet.SheetName, index);
        }

        /// <summary>
        /// Sets the row's height to fit its text, estimated from text length and column width.
        /// </summary>
        public void AutoFitRow(int rowIndex)
        {
            IRow row = sheet.GetRow(rowIndex);
            if (row == null)
            {
                return;
            }

            int lines = 1;
            foreach (ICell cell in row.Cells)
            {
                double width = sheet.GetColumnWidth(cell.ColumnIndex) / 256;
                if (cell.CellType != CellType.String || width <= 0)
                {
                    continue;
                }

                int cellLines = 0;
                foreach (string part in cell.StringCellValue.Split('\n'))
                {
                    cellLines += cell.CellStyle.WrapText ? Math.Max(1, (int)Math.Ceiling(part.Length / width)) : 1;
                }

                lines = Math.Max(lines, cellLines);
            }

            row.HeightInPoints = lines * LINE_HEIGHT;
        }

        /// <summary>
        /// Fits every row; with OnlyAuto, rows with a height of their own are left as they are.
        /// </summary>
        public void AutoFitRows(AutoFitterOptions options)
        {
            for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row != null && !(options.OnlyAuto && row.HasCustomHeight()))
                {
                    AutoFitRow(i);
                }
            }
        }
    }

    /// <summary>
    /// Параметры подбора высоты строк
    /// </summary>
    public class AutoFitterOptions
    {
        public bool OnlyAuto { get; set; }
    }
}
