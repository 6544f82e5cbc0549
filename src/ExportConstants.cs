namespace Reports.Export
{
    /// <summary>
    /// Attribute names for title-sheet items; names starting with __sso_ are added by the export,
    /// the others come from the report.
    /// </summary>
    public static class ExportConstants
    {
        #region Даты

        /// <summary>
        /// Идентификатор атрибута для поля "Создана (первично принята в WSR)"
        /// </summary>
        public const string CreatedDateField = "__sso_created";

        /// <summary>
        /// Подпись поля "Создана (первично принята в WSR)"
        /// </summary>
        public const string CreatedDateCaption = "Первоначальная дата поступления в систему WEB-сбора";

        /// <summary>
        /// Идентификатор атрибута для поля "Принята (обновлена в WSR)"
        /// </summary>
        public const string SsoReceivedDateField = "__sso_received";

        /// <summary>
        /// Идентификатор атрибута для поля "Принята (дата актуализации)"
        /// </summary>
        public const string ReceivedDateField = "receivedDate";

        /// <summary>
        /// Подпись поля "Принята (обновлена в WSR)"
        /// </summary>
        public const string ReceivedDateCaption = "Дата последнего поступления отчёта в систему WEB-сбора";

        /// <summary>
        /// Идентификатор атрибута для поля "Архивирована"
        /// </summary>
        public const string ArchivedDateField = "__sso_archived";

        /// <summary>
        /// Подпись поля "Архивирована"
        /// </summary>
        public const string ArchivedDateCaption = "Дата последнего поступления отчёта в Электронный архив";

        #endregion Даты

        #region Титульник

        /// <summary>
        /// Идентификатор атрибута для поля "Респондент"
        /// </summary>
        public const string AbonentNameField = "name";

        /// <summary>
        /// Идентификатор атрибута для поля "Адрес электронной почты респондента"
        /// </summary>
        public const string AbonentAddressField = "__sso_abonentAddress";

        /// <summary>
        /// Идентификатор атрибута для поля "Отчётный период"
        /// </summary>
        public const string PeriodicityNameField = "__sso_periodicityName";

        /// <summary>
        /// Caption for the reporting period field; the export code does not use it.
        /// </summary>
        public const string PeriodNameCaption = "Отчётный период";

        /// <summary>
        /// Идентификатор атрибута для поля "имя отчётного периода"
        /// </summary>
        public const string PeriodNameField = "__sso_periodName";

        /// <summary>
        /// Идентификатор атрибута для поля "Наименование формы"
        /// </summary>
        public const string FormNameField = "__sso_formName";

        /// <summary>
        /// Идентификатор атрибута для поля "Номер формы ОКУД"
        /// </summary>
        public const string FormCodeField = "__sso_formCode";

        #endregion Титульник
    }
}
