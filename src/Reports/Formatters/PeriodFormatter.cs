/*
 * Turns a period kind, its number in the year and the year into Russian captions: an adjective for
 * the kind, and a phrase such as "2 квартал 2024 г.". Both switches treat any value other than
 * Year, HalfYear and Quarter as a month.
 */
namespace Draveno.Cyrovel.Websbor.Reports.Formatters
{
    using System.Globalization;

    /// <summary>
    /// Подписи отчётных периодов
    /// </summary>
    public static class PeriodFormatter
    {
        /// <summary>
        /// Вид периода прилагательным мужского рода: "годовой", "квартальный"...
        /// </summary>
        public static string GetPeriodTypeCaptionMale(PeriodType periodType)
        {
            switch (periodType)
            {
                case PeriodType.Year:
                    return "годовой";
                case PeriodType.HalfYear:
                    return "полугодовой";
                case PeriodType.Quarter:
                    return "квартальный";
                // Month and any undefined PeriodType value both end up here.
                default:
                    return "месячный";
            }
        }

        /// <summary>
        /// Период для подписи: "январь 2024 г.", "2 квартал 2024 г.", "1 полугодие 2024 г.", "2024 г."
        /// </summary>
        public static string GetPeriodForCaption(PeriodType periodType, int number, int year)
        {
            switch (periodType)
            {
                case PeriodType.Year:
                    // For a year, number is ignored.
                    return string.Format("{0} г.", year);
                case PeriodType.HalfYear:
                    return string.Format("{0} полугодие {1} г.", number, year);
                case PeriodType.Quarter:
                    return string.Format("{0} квартал {1} г.", number, year);
                default:
                    // Uses ru-RU names whatever the current culture. Month 1 gives MonthNames[0]
                    // "Январь", lowered to "январь 2024 г.". MonthNames has 13 entries, the last
                    // empty, so 13 gives " 2024 г.", and 0 or anything above 13 throws.
                    string month = CultureInfo.GetCultureInfo("ru-RU").DateTimeFormat.MonthNames[number - 1];
                    return string.Format("{0} {1} г.", month.ToLowerInvariant(), year);
            }
        }
    }
}
