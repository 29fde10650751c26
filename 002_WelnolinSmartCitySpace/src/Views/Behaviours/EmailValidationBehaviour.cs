namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    /// <summary>
    /// Поведение для email
    /// </summary>
    public class EmailValidationBehaviour : BaseEntryValidationBehaviour
    {
        private string message = string.Empty;

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public override string ValidationMessage => message;

        /// <summary>
        /// Проверка корректности email
        /// </summary>
        public override bool DoValidation(string text)
        {
            try
            {
                // Empty input fails as missing only when required. Otherwise it is
                // accepted as an empty optional value.
                if (string.IsNullOrWhiteSpace(text) && IsRequired)
                {
                    message = "Поле email не заполнено";
                    return false;
                }

                if (string.IsNullOrWhiteSpace(text))
                    return true;

                var addr = new System.Net.Mail.MailAddress(text);
                return addr.Address == text;
            }
            catch
            {
                message = "Поле email заполнено некорректно";
                return false;
            }
        }
    }
}
