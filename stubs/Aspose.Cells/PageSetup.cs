// Stand-in for Aspose.Cells (a paid library): a sheet's print settings, kept in the .xls where it holds them.
namespace Aspose.Cells
{
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;

    /// <summary>
    /// Values as the .xls paper size codes.
    /// </summary>
    public enum PaperSizeType
    {
        PaperA4 = 9
    }

    public enum PageOrientationType
    {
        Portrait,
        Landscape
    }

    public enum PrintOrderType
    {
        DownThenOver,
        OverThenDown
    }

    public enum PrintCommentsType
    {
        PrintNoComments,
        PrintInPlace,
        PrintSheetEnd
    }

    public enum PrintErrorsType
    {
        PrintErrorsDisplayed
    }

    /// <summary>
    /// Параметры печати листа; поля в сантиметрах
    /// </summary>
    public class PageSetup
    {
        /// <summary> Сантиметров в дюйме </summary>
        private const double CM_PER_INCH = 2.54;

        private readonly HSSFWorkbook book;

        private readonly ISheet sheet;

        private readonly IPrintSetup print;

        internal PageSetup(HSSFWorkbook book, ISheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
            print = sheet.PrintSetup;
        }

        public bool BlackAndWhite
        {
            get { return print.NoColor; }
            set { print.NoColor = value; }
        }

        public bool CenterHorizontally
        {
            get { return sheet.HorizontallyCenter; }
            set { sheet.HorizontallyCenter = value; }
        }

        public bool CenterVertically
        {
            get { return sheet.VerticallyCenter; }
            set { sheet.VerticallyCenter = value; }
        }

        public int FitToPagesTall
        {
            get { return print.FitHeight; }
            set { print.FitHeight = (short)value; }
        }

        public int FitToPagesWide
        {
            get { return print.FitWidth; }
            set { print.FitWidth = (short)value; }
        }

        public int Zoom
        {
            get { return print.Scale; }
            set { print.Scale = (short)value; }
        }

        public PageOrientationType Orientation
        {
            get { return print.Landscape ? PageOrientationType.Landscape : PageOrientationType.Portrait; }
            set { print.Landscape = value == PageOrientationType.Landscape; }
        }

        public PaperSizeType PaperSize
        {
            get { return (PaperSizeType)print.PaperSize; }
            set { print.PaperSize = (short)value; }
        }

        public PrintOrderType Order
        {
            get { return print.LeftToRight ? PrintOrderType.OverThenDown : PrintOrderType.DownThenOver; }
            set { print.LeftToRight = value == PrintOrderType.OverThenDown; }
        }

        public double TopMargin
        {
            get { return sheet.GetMargin(MarginType.TopMargin) * CM_PER_INCH; }
            set { sheet.SetMargin(MarginType.TopMargin, value / CM_PER_INCH); }
        }

        public double BottomMargin
        {
            get { return sheet.GetMargin(MarginType.BottomMargin) * CM_PER_INCH; }
            set { sheet.SetMargin(MarginType.BottomMargin, value / CM_PER_INCH); }
        }

        public double LeftMargin
        {
            get { return sheet.GetMargin(MarginType.LeftMargin) * CM_PER_INCH; }
            set { sheet.SetMargin(MarginType.LeftMargin, value / CM_PER_INCH); }
        }

        public double RightMargin
        {
            get { return sheet.GetMargin(MarginType.RightMargin) * CM_PER_INCH; }
            set { sheet.SetMargin(MarginType.RightMargin, value / CM_PER_INCH); }
        }

        public double HeaderMargin
        {
            get { return print.HeaderMargin * CM_PER_INCH; }
            set { print.HeaderMargin = value / CM_PER_INCH; }
        }

        public double FooterMargin
        {
            get { return print.FooterMargin * CM_PER_INCH; }
            set { print.FooterMargin = value / CM_PER_INCH; }
        }

        public bool PrintDraft
        {
            get { return print.Draft; }
            set { print.Draft = value; }
        }

        public int FirstPageNumber
        {
            get { return print.PageStart; }
            set { print.PageStart = (short)value; }
        }

        /// <summary>
        /// The area without the sheet name, as "$A$1:$F$20"; null when none.
        /// </summary>
        public string PrintArea
        {
            get
            {
                string area = book.GetPrintArea(book.GetSheetIndex(sheet));
                return area == null ? null : area.Substring(area.LastIndexOf('!') + 1);
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    book.SetPrintArea(book.GetSheetIndex(sheet), value);
                }
            }
        }

        public PrintCommentsType PrintComments
        {
            get { return !print.Notes ? PrintCommentsType.PrintNoComments : print.EndNote ? PrintCommentsType.PrintSheetEnd : PrintCommentsType.PrintInPlace; }

            set
            {
                print.Notes = value != PrintCommentsType.PrintNoComments;
                print.EndNote = value == PrintCommentsType.PrintSheetEnd;
            }
        }

        /// <summary>
        /// Not held in .xls: kept here only.
        /// </summary>
        public PrintErrorsType PrintErrors { get; set; }

        public bool PrintGridlines
        {
            get { return sheet.IsPrintGridlines; }
            set { sheet.IsPrintGridlines = value; }
        }

        public bool PrintHeadings
        {
            get { return sheet.IsPrintRowAndColumnHeadings; }
            set { sheet.IsPrintRowAndColumnHeadings = value; }
        }

        /// <summary>
        /// Columns repeated on each page, as "A:B"; null when none.
        /// </summary>
        public string PrintTitleColumns
        {
            get { return sheet.RepeatingColumns == null ? null : sheet.RepeatingColumns.FormatAsString(); }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    sheet.RepeatingColumns = CellRangeAddress.ValueOf(value);
                }
            }
        }

        /// <summary>
        /// Rows repeated on each page, as "1:2"; null when none.
        /// </summary>
        public string PrintTitleRows
        {
            get { return sheet.RepeatingRows == null ? null : sheet.RepeatingRows.FormatAsString(); }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    sheet.RepeatingRows = CellRangeAddress.ValueOf(value);
                }
            }
        }

        /// <summary>
        /// Header section 0 (left), 1 (centre) or 2 (right).
        /// </summary>
        public string GetHeader(int section)
        {
            return GetSection(sheet.Header, section);
        }

        public void SetHeader(int section, string text)
        {
            SetSection(sheet.Header, section, text);
        }

        public string GetFooter(int section)
        {
            return GetSection(sheet.Footer, section);
        }

        public void SetFooter(int section, string text)
        {
            SetSection(sheet.Footer, section, text);
        }

        private static string GetSection(IHeaderFooter headerFooter, int section)
        {
            return section == 0 ? headerFooter.Left : section == 1 ? headerFooter.Center : headerFooter.Right;
        }

        private static void SetSection(IHeaderFooter headerFooter, int section, string text)
        {
            if (section == 0)
            {
                headerFooter.Left = text;
            }
            else if (section == 1)
            {
                headerFooter.Center = text;
            }
            else
            {
                headerFooter.Right = text;
            }
        }
    }
}
