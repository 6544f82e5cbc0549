// Stand-in for Aspose.Cells (a paid library): cells and their styles, written into the .xls styles with NPOI.
namespace Aspose.Cells
{
    using System.Drawing;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;

    public enum BorderType
    {
        TopBorder,
        BottomBorder,
        LeftBorder,
        RightBorder
    }

    /// <summary>
    /// Values as NPOI's BorderStyle.
    /// </summary>
    public enum CellBorderType
    {
        None = 0,
        Thin = 1
    }

    public enum TextAlignmentType
    {
        Center
    }

    public enum BackgroundType
    {
        Solid
    }

    /// <summary>
    /// Ячейки листа
    /// </summary>
    public class Cells
    {
        /// <summary> Ширина символа в пикселях и число пикселей в дюйме </summary>
        private const double CHAR_PIXELS = 7, INCH_PIXELS = 96;

        private readonly ISheet sheet;

        internal Cells(ISheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// The cell, made on demand.
        /// </summary>
        public Cell this[int row, int column]
        {
            get
            {
                IRow sheetRow = GetRow(row);
                return new Cell(sheet.Workbook, sheetRow.GetCell(column) ?? sheetRow.CreateCell(column));
            }
        }

        /// <summary>
        /// Merges the range; a single cell is left as it is.
        /// </summary>
        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            if (totalRows * totalColumns > 1)
            {
                sheet.AddMergedRegion(new CellRangeAddress(firstRow, firstRow + totalRows - 1, firstColumn, firstColumn + totalColumns - 1));
            }
        }

        /// <summary>
        /// Sets a row's height in points.
        /// </summary>
        public void SetRowHeight(int row, double height)
        {
            GetRow(row).HeightInPoints = (float)height;
        }

        /// <summary>
        /// Sets a column's width in characters.
        /// </summary>
        public void SetColumnWidth(int column, double width)
        {
            sheet.SetColumnWidth(column, width * 256);
        }

        public void SetColumnWidthInch(int column, double inches)
        {
            SetColumnWidth(column, inches * INCH_PIXELS / CHAR_PIXELS);
        }

        private IRow GetRow(int row)
        {
            return sheet.GetRow(row) ?? sheet.CreateRow(row);
        }
    }

    /// <summary>
    /// Ячейка листа
    /// </summary>
    public class Cell
    {
        private readonly IWorkbook book;

        private readonly ICell cell;

        internal Cell(IWorkbook book, ICell cell)
        {
            this.book = book;
            this.cell = cell;
        }

        public void PutValue(string value)
        {
            cell.SetCellValue(value);
        }

        /// <summary>
        /// A copy of the cell's style; it reaches the cell through SetStyle.
        /// </summary>
        public Style GetStyle()
        {
            ICellStyle style = book.CreateCellStyle();
            style.CloneStyleFrom(cell.CellStyle);
            return new Style((HSSFWorkbook)book, style);
        }

        public void SetStyle(Style style)
        {
            cell.CellStyle = style.CellStyle;
        }
    }

    /// <summary>
    /// Стиль ячейки
    /// </summary>
    public class Style
    {
        private readonly HSSFWorkbook book;

        internal Style(HSSFWorkbook book, ICellStyle style)
        {
            this.book = book;
            CellStyle = style;
            Borders = new Borders(style);
            Font = new Font(book, style);
        }

        internal ICellStyle CellStyle { get; private set; }

        public Borders Borders { get; private set; }

        public Font Font { get; private set; }

        /// <summary>
        /// Settable only in this stub; Aspose.Cells also lets the wrap setting be read.
        /// </summary>
        public bool IsTextWrapped
        {
            set { CellStyle.WrapText = value; }
        }

        public Color BackgroundColor
        {
            set { CellStyle.FillBackgroundColor = GetPaletteIndex(value); }
        }

        public Color ForegroundColor
        {
            set { CellStyle.FillForegroundColor = GetPaletteIndex(value); }
        }

        public TextAlignmentType HorizontalAlignment
        {
            // The setter ignores its value and always centres the text, unlike Aspose.Cells, which
            // applies the alignment passed.
            set { CellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; }
        }

        public TextAlignmentType VerticalAlignment
        {
            // The value passed is ignored here and vertical alignment is always centred, unlike
            // Aspose.Cells, which applies the given alignment.
            set { CellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; }
        }

        public BackgroundType Pattern
        {
            // Any pattern given becomes a solid fill in this stub, whereas Aspose.Cells applies
            // the pattern passed.
            set { CellStyle.FillPattern = FillPattern.SolidForeground; }
        }

        private short GetPaletteIndex(Color color)
        {
            return book.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B).Indexed;
        }
    }

    /// <summary>
    /// Границы ячейки
    /// </summary>
    public class Borders
    {
        private readonly ICellStyle style;

        internal Borders(ICellStyle style)
        {
            this.style = style;
        }

        public Border this[BorderType type]
        {
            get { return new Border(style, type); }
        }
    }

    /// <summary>
    /// Граница ячейки
    /// </summary>
    public class Border
    {
        private readonly ICellStyle style;

        private readonly BorderType type;

        internal Border(ICellStyle style, BorderType type)
        {
            this.style = style;
            this.type = type;
        }

        public CellBorderType LineStyle
        {
            set
            {
                BorderStyle line = (BorderStyle)value;
                switch (type)
                {
                    case BorderType.TopBorder:
                        style.BorderTop = line;
                        break;
                    case BorderType.BottomBorder:
                        style.BorderBottom = line;
                        break;
                    case BorderType.LeftBorder:
                        style.BorderLeft = line;
                        break;
                    default:
                        style.BorderRight = line;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Шрифт стиля
    /// </summary>
    public class Font
    {
        private readonly IWorkbook book;

        private readonly ICellStyle style;

        internal Font(IWorkbook book, ICellStyle style)
        {
            this.book = book;
            this.style = style;
        }

        /// <summary>
        /// Takes the workbook's font that differs from the style's own in boldness alone, made when absent.
        /// </summary>
        public bool IsBold
        {
            set
            {
                IFont current = style.GetFont(book);
                IFont font = book.FindFont(value, current.Color, (short)current.FontHeight, current.FontName, current.IsItalic, current.IsStrikeout, current.TypeOffset, current.Underline);
                if (font == null)
                {
                    font = book.CreateFont();
                    font.CloneStyleFrom(current);
                    font.IsBold = value;
                }

                style.SetFont(font);
            }
        }
    }
}
