/*
 * Checks both period captions for each of four period kinds in 2024. These are the adjective
 * naming the kind and the text naming the period.
 */
namespace Reports.Export.Tests
{
    using Draveno.Cyrovel.Websbor.Reports;
    using Draveno.Cyrovel.Websbor.Reports.Formatters;

    using Xunit;

    /// <summary>
    /// Подписи периодов каждого вида
    /// </summary>
    public class PeriodFormatterTests
    {
        /// <summary>
        /// The second argument is the period's place within the year; the Year case expects a
        /// caption with no number in it.
        /// </summary>
        [Theory]
        [InlineData(PeriodType.Year, 1, "годовой", "2024 г.")]
        [InlineData(PeriodType.HalfYear, 1, "полугодовой", "1 полугодие 2024 г.")]
        [InlineData(PeriodType.Quarter, 2, "квартальный", "2 квартал 2024 г.")]
        [InlineData(PeriodType.Month, 1, "месячный", "январь 2024 г.")]
        public void Captions_NameEachPeriodKind(PeriodType periodType, int number, string kind, string period)
        {
            Assert.Equal(kind, PeriodFormatter.GetPeriodTypeCaptionMale(periodType));
            Assert.Equal(period, PeriodFormatter.GetPeriodForCaption(periodType, number, 2024));
        }
    }
}
