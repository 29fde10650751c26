using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Прибор учета
    /// </summary>
    public class MeterInfo: IId, IMarkupExtension
    {
        /// <summary>
        /// Тип ресурса
        /// </summary>
        public ResourceType ResourceType { get; set; }

        /// <summary>
        /// Модель
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Статус (сейчас получаем русскими буквами)
        /// </summary>
        public string StatusStr { get; set; }

        /// <summary>
        /// Порядковый номер
        /// </summary>
        public string SerialCode { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Порядок отображения в списке счётчиков. Сервер реализует механизм, позволяющий октябу переопределять значение поля при отображении списка приборов на странице "Приборы > Счетчики".
        /// </summary>
        public int ViewOrder { get; set; }

        /// <summary>
        /// Количество активных тарифов по прибору (число в интервале от 1 до 3)
        /// </summary>
        public int ActiveValuesNumber { get; set; }

        /// <summary>
        /// BillingType
        /// </summary>
        public string BillingType { get; set; }

        /// <summary>
        /// Начало эксплуатации
        /// </summary>
        public string ExploitationStartDate { get; set; }
        
        /// <summary>
        /// Дата следующей поверки
        /// </summary>
        public string NextMaintenanceDate { get; set; }

        /// <summary>
        /// Псевдоним прибора, отображается в приложении.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Иконка. отображается в приложении
        /// может быть null
        /// (ссылка на файл сервера ERP)
        /// </summary>
        public ImageSource IconSource { get; set; }

        /// <summary>
        /// ValueUnitArgument
        /// </summary>
        public string ValueUnitArgument { get; set; }

        /// <summary>
        /// Показывать ли предупреждающие значки
        /// </summary>
        public bool IsWarningOrErrorEnabled { get; set; }

        /// <summary>
        /// Предупреждающее значок
        /// </summary>
        public string WarningMessage { get; set; } = "";

        /// <summary>
        /// MonthOfCollection
        /// </summary>
        public string MonthOfCollection { get; set; }

        /// <summary>
        /// Конвертированные данные прибора
        /// </summary>
        public MeterInfoRaw Raw { get; private set; } = new MeterInfoRaw();

        /// <summary>
        /// Шкалы прибора
        /// </summary>
        public List<MeterScaleInfo> Scales { get; private set; } = new List<MeterScaleInfo>();

        //##########################################################################################################################

        /// <summary>
        /// Расчёт по прибору
        /// </summary>
        [Obsolete]
        public string MeterAmount
        {
            get
            {
                // Empty or null scales give an empty string rather than an error.
                if (Scales == null || Scales.Count <= 0) return "";

                // Takes the first scale in list order; Order is not applied here.
                return Scales[0].Amount;
            }
        }

        /// <summary>
        /// Returns this same object, so it can be used as a XAML markup extension that yields
        /// itself.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Дата следующей поверки (вычисляемое свойство для хранения готовой для отображения и локализованной строки)
        /// </summary>
        public string NextMaintenanceDateString
        {
            get
            {
                // Dates are read from Raw, not from the string property of the same name.
                if (Raw != null)
                {
                    if (Raw.NextMaintenanceDate.HasValue)
                        return Raw.NextMaintenanceDate.Value.ToString("d", Text.GetCurrentCultureInfo());
                }

                // Missing Raw or date yields an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Дата начала эксплуатации (вычисляемое свойство для хранения готовой для отображения и локализованной строки)
        /// </summary>
        public string ExploitationStartDateString
        {
            get
            {
                if (Raw != null)
                {
                    // Uses Raw, not the ExploitationStartDate string.
                    if (Raw.ExploitationStartDate.HasValue)
                        return Raw.ExploitationStartDate.Value.ToString("d", Text.GetCurrentCultureInfo());
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Работает ли в данный момент прибор
        /// </summary>
        public bool IsWorking
        {
            get
            {
                // Exact match on the Russian status text; any other spelling or case counts as not
                // working.
                return StatusStr == "Работает";
            }
        }

        /// <summary>
        /// Цвет статуса
        /// </summary>
        public Color StatusColor
        {
            get
            {
                // Any status other than working, including null, is shown in red.
                return IsWorking ? Color.ForestGreen : Color.DarkRed;
            }
        }

        /// <summary>
        /// Количество дней до следующей поверки (если null - нет данных)
        /// </summary>
        public int? NextMaintenanceDays
        {
            get
            {
                var nextMaintenanceDateTime = Raw?.NextMaintenanceDate;
                // No date in Raw means no data, shown as null.
                if (nextMaintenanceDateTime == null) return null;

                var nextMaintenanceDays = nextMaintenanceDateTime - DateTime.Now;
                // Subtracting from a nullable gives a nullable, so this checks again after the
                // subtraction.
                if (nextMaintenanceDays == null) return null;

                // Convert.ToInt32 rounds to nearest, so 1.6 days left gives 2 and 0.4 gives 0;
                // past dates give negatives.
                return Convert.ToInt32(nextMaintenanceDays.Value.TotalDays);
            }
        }

        /// <summary>
        /// Цвет информации о следующей поверке
        /// </summary>
        public Color NextMaintenanceStatusColor
        {
            get
            {
                // Gray for no data, green only for more than zero days; zero days already shows
                // red.
                return (NextMaintenanceDays == null) ?
                    Color.Gray : (
                        (NextMaintenanceDays > 0) ? Color.ForestGreen : Color.DarkRed
                    );
            }
        }

        /// <summary>
        /// Информация о следующей поверке
        /// </summary>
        public string NextMaintenanceStatusString
        {
            get
            {
                // Fixed Russian text, not localised.
                if (NextMaintenanceDays == null) return "нет данных";

                // Zero days counts as time remaining here, while the colour for zero is red.
                return (NextMaintenanceDays >= 0) ?
                        "До следующей поверки осталось " + Math.Abs(NextMaintenanceDays.Value).ToString() + " дн."
                        :
                        "Срок поверки истек " + Math.Abs(NextMaintenanceDays.Value).ToString() + " дн. назад";
            }
        }

        /// <summary>
        /// Цвет иконки сервиса
        /// </summary>
        public Color ResourceColor
        {
            get
            {
                // Unlisted resource types fall back to the electricity colour.
                switch (ResourceType)
                {
                    case ResourceType.Electricity:
                        return Parsers.ParseColor("#f4b005");

                    case ResourceType.Heat:
                        return Parsers.ParseColor("#d87808");

                    case ResourceType.ColdWater:
                        return Parsers.ParseColor("#2cb4e2");

                    case ResourceType.HotWater:
                        return Parsers.ParseColor("#f45e3d");

                    default:
                        return Parsers.ParseColor("#f4b005");
                }
            }
        }
        
        public Color ResourceColorLight
        {
            get
            {
                // Brightness 0.6 of the resource colour gives the paler variant.
                return General.ChangeColorBrightness(ResourceColor, 0.6f);
            }
        }
    }
}
