namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Информация о серии счетчика
    /// </summary>
    public class MeterScaleInfo
    {
        /// <summary>
        /// Сумма
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// ValueUnitArgument
        /// </summary>
        public string ValueUnitArgument { get; set; }

        /// <summary>
        /// Plan name
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// Порядок отображения сумм по прибору
        /// Сервер реализует механизм, позволяющий октябу переопределять значение поля. При отображении списка приборов на странице "Приборы > Счетчики" будут отображаться суммы с наименьшим значением этого поля.
        /// </summary>
        public int Order { get; set; }
    }
}
