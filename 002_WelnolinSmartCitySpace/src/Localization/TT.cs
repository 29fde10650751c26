using System;
namespace Welnolin.SmartCitySpace.Localization
{
	/// <summary>
	/// Each member takes an implicit number from its position, so inserting or reordering entries
	/// changes the number of every later entry. Anything that stores or serializes these values as
	/// numbers (Newtonsoft.Json writes enums as integers by default) would then resolve to a
	/// different text. Add new entries at the end to keep existing values stable.
	/// </summary>
	public enum TT
	{
		/// <summary>
		/// The first argument is the English text and the second the Russian one. This entry is a
		/// proper name, so its two forms differ rather than translate each other.
		/// </summary>
		[DefaultText("Welnolin", "Линэрго")]
		WELNOLIN,

		/// <summary>
		/// A proper name like the entry above, so the English and Russian forms are not
		/// translations of each other.
		/// </summary>
		[DefaultText("Quavidex", "Академический")]
		AKADEMICHESKIY,

		/// <summary>
		/// Both texts are empty, so this key can be bound where a text is required but nothing
		/// should be shown.
		/// </summary>
		[DefaultText("", "")]
		EMPTY,

		/// <summary>
		/// Default
		/// </summary>
		[DefaultText("Default", "По умолчанию")]
		DEFAULT,

		/// <summary>
		/// January
		/// </summary>
		[DefaultText("January", "Январь")]
		MONTH_JANUARY,

		/// <summary>
		/// February
		/// </summary>
		[DefaultText("February", "Февраль")]
		MONTH_FEBRUARY,

		/// <summary>
		/// March
		/// </summary>
		[DefaultText("March", "Март")]
		MONTH_MARCH,

		/// <summary>
		/// April
		/// </summary>
		[DefaultText("April", "Апрель")]
		MONTH_APRIL,

		/// <summary>
		/// May
		/// </summary>
		[DefaultText("May", "Май")]
		MONTH_MAY,

		/// <summary>
		/// June
		/// </summary>
		[DefaultText("June", "Июнь")]
		MONTH_JUNE,

		/// <summary>
		/// July
		/// </summary>
		[DefaultText("July", "Июль")]
		MONTH_JULY,

		/// <summary>
		/// August
		/// </summary>
		[DefaultText("August", "Август")]
		MONTH_AUGUST,

		/// <summary>
		/// September
		/// </summary>
		[DefaultText("September", "Сентябрь")]
		MONTH_SEPTEMBER,

		/// <summary>
		/// October
		/// </summary>
		[DefaultText("October", "Октябрь")]
		MONTH_OCTOBER,

		/// <summary>
		/// November
		/// </summary>
		[DefaultText("November", "Ноябрь")]
		MONTH_NOVEMBER,

		/// <summary>
		/// December
		/// </summary>
		[DefaultText("December", "Декабрь")]
		MONTH_DECEMBER,

		/// <summary>
		/// January
		/// </summary>
		[DefaultText("January", "Января")]
		MONTH_JANUARY_DATE,

		/// <summary>
		/// February
		/// </summary>
		[DefaultText("February", "Февраля")]
		MONTH_FEBRUARY_DATE,

		/// <summary>
		/// March
		/// </summary>
		[DefaultText("March", "Марта")]
		MONTH_MARCH_DATE,

		/// <summary>
		/// April
		/// </summary>
		[DefaultText("April", "Апреля")]
		MONTH_APRIL_DATE,

		/// <summary>
		/// May
		/// </summary>
		[DefaultText("May", "Мая")]
		MONTH_MAY_DATE,

		/// <summary>
		/// June
		/// </summary>
		[DefaultText("June", "Июня")]
		MONTH_JUNE_DATE,

		/// <summary>
		/// July
		/// </summary>
		[DefaultText("July", "Июля")]
		MONTH_JULY_DATE,

		/// <summary>
		/// August
		/// </summary>
		[DefaultText("August", "Августа")]
		MONTH_AUGUST_DATE,

		/// <summary>
		/// September
		/// </summary>
		[DefaultText("September", "Сентября")]
		MONTH_SEPTEMBER_DATE,

		/// <summary>
		/// October
		/// </summary>
		[DefaultText("October", "Октября")]
		MONTH_OCTOBER_DATE,

		/// <summary>
		/// November
		/// </summary>
		[DefaultText("November", "Ноября")]
		MONTH_NOVEMBER_DATE,

		/// <summary>
		/// December
		/// </summary>
		[DefaultText("December", "Декабря")]
		MONTH_DECEMBER_DATE,

		/// <summary>
		/// Meter readings for {0}
		/// </summary>
		[DefaultText("{0} readings", "Показания за {0}")]
		METER_READING_MONTH,

		/// <summary>
		/// Electricity
		/// </summary>
		[DefaultText("Electricity", "Электроэнергия")]
		METER_TYPE_ELECTRICITY,

		/// <summary>
		/// Hot water
		/// </summary>
		[DefaultText("Hot water", "Горячая вода")]
		METER_TYPE_HOT_WATER,

		/// <summary>
		/// Cold water
		/// </summary>
		[DefaultText("Cold water", "Холодная вода")]
		METER_TYPE_COLD_WATER,

		/// <summary>
		/// Heat
		/// </summary>
		[DefaultText("Heat", "Отопление")]
		METER_TYPE_HEAT,

		/// <summary>
		/// Gas
		/// </summary>
		[DefaultText("Gas", "Газ")]
		METER_TYPE_GAS,

		/// <summary>
		/// Billing according to indications
		/// </summary>
		[DefaultText("Billing according to indications", "Расчет по показаниям")]
		BILLING_TYPE_BY_INDICATIONS,

		/// <summary>
		/// Billing according to standard
		/// </summary>
		[DefaultText("Billing according to standard", "Расчет по нормативу")]
		BILLING_TYPE_BY_STANDARD,

		/// <summary>
		/// Billing according to average
		/// </summary>
		[DefaultText("Billing according to average", "Расчет по среднему")]
		BILLING_TYPE_BY_AVERAGE,

		/// <summary>
		/// by indications
		/// </summary>
		[DefaultText("by indications", "по показаниям")]
		BILLING_TYPE_BY_INDICATIONS_SHORT,

		/// <summary>
		/// by standard
		/// </summary>
		[DefaultText("by standard", "по нормативу")]
		BILLING_TYPE_BY_STANDARD_SHORT,

		/// <summary>
		/// by average
		/// </summary>
		[DefaultText("by average", "по среднему")]
		BILLING_TYPE_BY_AVERAGE_SHORT,

		/// <summary>
		/// kW-h
		/// </summary>
		[DefaultText("kW-h", "кВт*ч")]
		METER_METERING_UNIT_KWH,

		/// <summary>
		/// m³
		/// </summary>
		[DefaultText("m³", "м³")]
		METER_METERING_UNIT_CUBIC_METRE,

		/// <summary>
		/// Unknown
		/// </summary>
		[DefaultText("Unknown", "Неизвестно")]
		UNKNOWN,

		/// <summary>
		/// Error
		/// </summary>
		[DefaultText("Error", "Ошибка")]
		ERROR,

		/// <summary>
		/// Произошла ошибка
		/// </summary>
		[DefaultText("An error has occurred", "Произошла ошибка")]
		ERROR_HAS_OCCURRED,

		/// <summary>
		/// Invalid value.
		/// </summary>
		[DefaultText("Invalid", "Недопустимо")]
		INVALID,

		/// <summary>
		/// Meter readings sent
		/// </summary>
		[DefaultText("Meter readings sent", "Показания переданы")]
		METER_READINGS_SENT,

		/// <summary>
		/// Garage
		/// </summary>
		[DefaultText("Garage", "Гараж")]
		REALTY_TYPE_GARAGE,

		/// <summary>
		/// Apartment
		/// </summary>
		[DefaultText("Apartment", "Квартира")]
		REALTY_TYPE_APARTMENT,

		/// <summary>
		/// House
		/// </summary>
		[DefaultText("House", "Дом")]
		REALTY_TYPE_HOUSE,

		/// <summary>
		/// Other
		/// </summary>
		[DefaultText("Other", "Другой")]
		REALTY_TYPE_OTHER,

		/// <summary>
		/// Unknown
		/// </summary>
		[DefaultText("Unknown", "Неизвестно")]
		REALTY_TYPE_UNKNOWN,

		/// <summary>
		/// Data retrieving error
		/// </summary>
		[DefaultText("Data retrieving error", "Ошибка передачи данных")]
		DATA_RETRIEVING_ERROR,

		/// <summary>
		/// Data retrieving error. Please, check all the required fields.
		/// </summary>
		[DefaultText("Data retrieving error. Please, check all the required fields.", "Ошибка передачи данных. Возможно, не все обязательные поля заполнены")]
		DATA_POST_ERROR,

		/// <summary>
		/// Wrong password or username
		/// </summary>
		[DefaultText("Wrong password or username", "Неправильный пароль или логин")]
		ERROR_WRONG_PASSWORD_OR_LOGIN,

		/// <summary>
		/// Network error
		/// </summary>
		[DefaultText("Network error", "Ошибка сети")]
		NETWORK_ERROR,

		/// <summary>
		/// Validation failed
		/// </summary>
		[DefaultText("Validation failed", "Ошибка валидации")]
		VALIDATION_FAILED,

		/// <summary>
		/// Data storing failed
		/// </summary>
		[DefaultText("Storing data failed", "Ошибка записи данных")]
		DATA_STORING_FAILED,

		/// <summary>
		/// Авторизация
		/// </summary>
		[DefaultText("Signed In", "Авторизация")]
		SETTINGS_AUTH_PANE_TITLE,

		/// <summary>
		/// Авторизация
		/// </summary>
		[DefaultText("Sign In", "Авторизация")]
		LOGIN_TITLE_LABEL,

		/// <summary>
		/// Войти
		/// </summary>
		[DefaultText("Sign In", "Войти")]
		LOGIN_BUTTON_LABEL,

		/// <summary>
		/// Зарегистрироваться
		/// </summary>
		[DefaultText("Sign Up", "Зарегистрироваться")]
		REGISTER_LABEL,

		/// <summary>
		/// Адрес электронной почты или номер телефона
		/// </summary>
		[DefaultText("Email or Phone", "E-mail или номер телефона")]
		LOGIN_USERNAME,

		/// <summary>
		/// Пароль
		/// </summary>
		[DefaultText("Password", "Пароль")]
		LOGIN_PASSWORD,

		/// <summary>
		/// Email or Phone
		/// </summary>
		[DefaultText("+1(415)123-456-78", "+7(987)123-456-78")]
		LOGIN_USERNAME_EXAMPLE,
		
		/// <summary>
		/// Enter login and password
		/// </summary>
		[DefaultText("Enter login and password", "Введите логин и пароль")]
		VALIDATION_FAILED_ENTER_USERNAME_AND_PASSWORD,
		
		/// <summary>
		/// Ilegal char in login
		/// </summary>
		[DefaultText("Ilegal char in login", "Недопустимый символ в логине")]
		VALIDATION_FAILED_USERNAME_ILEGAL_CHAR,
		
		/// <summary>
		/// Password is too short
		/// </summary>
		[DefaultText("Password is too short", "Пароль слишком короткий")]
		VALIDATION_FAILED_SHORT_PASSWORD,

		/// <summary>
		/// Выйти
		/// </summary>
		[DefaultText("SignOut", "Выйти")]
		SIGNOUT,

		/// <summary>
		/// Внимание
		/// </summary>
		[DefaultText("Warning", "Внимание")]
		WARNING,

		/// <summary>
		/// Сообщение
		/// </summary>
		[DefaultText("Message", "Сообщение")]
		MESSAGE,

		/// <summary>
		/// Вы уверены? 
		/// </summary>
		[DefaultText("Are you sure to SignOut?", "Вы уверены?")]
		SIGNOUT_CONFIRM,
		
		/// <summary>
		/// Confirm changing language to {0}
		/// </summary>
		[DefaultText("Confirm changing language to {0}",
			"Подтвердите смену языка на {0}")]
		CHANGE_LANGUAGE_CONFIRM,
		
		/// <summary>
		/// Да
		/// </summary>
		[DefaultText("Yes", "Да")]
		YES,
		
		/// <summary>
		/// Нет
		/// </summary>
		[DefaultText("No", "Нет")]
		NO,
		
		/// <summary>
		/// Отмена
		/// </summary>
		[DefaultText("Cancel", "Отмена")]
		CANCEL,

		/// <summary>
		/// Закрыть
		/// </summary>
		[DefaultText("Close", "Закрыть")]
		CLOSE,
		
		/// <summary>
		/// Язык
		/// </summary>
		[DefaultText("Language", "Язык")]
		APPLICATION_LANGUAGE,

		/// <summary>
		/// Гкал
		/// </summary>
		[DefaultText("Gcal", "Гкал")]
		METER_METERING_UNIT_GCAL,
		
		/// <summary>
		/// Main
		/// </summary>
		[DefaultText("Main", "Главная")]
		PAGE_TITLE_MAIN,

		/// <summary>
		/// Meters
		/// </summary>
		[DefaultText("Meters", "Приборы учета")]
		PAGE_TITLE_METERS,

		/// <summary>
		/// Notifications
		/// </summary>
		[DefaultText("Notifications", "Уведомления")]
		PAGE_TITLE_NOTIFICATION,
		
		/// <summary>
		/// Polls
		/// </summary>
		[DefaultText("Polls", "Голосования")]
		PAGE_TITLE_POLLS,
		
		/// <summary>
		/// Make a payment
		/// </summary>
		[DefaultText("Make a payment", "Оплатить онлайн")]
		PAGE_MAKE_A_PAYMENT,

		/// <summary>
		/// Settings
		/// </summary>
		[DefaultText("Settings", "Настройки")]
		PAGE_TITLE_SETTINGS,

		/// <summary>
		/// Appeal
		/// </summary>
		[DefaultText("Appeal", "Обращение")]
		PAGE_TITLE_APPEAL,

		/// <summary>
		/// New appeal
		/// </summary>
		[DefaultText("New appeal", "Новое обращение")]
		PAGE_TITLE_NEW_APPEAL,
		/// <summary>
		/// New problem request
		/// </summary>
		[DefaultText("New problem request", "Новая заявка")]
		PAGE_TITLE_NEW_PROBLEM_REQUEST,		
		
		/// <summary>
		/// Main
		/// </summary>
		[DefaultText("Main", "Главная")]
		MENU_MAIN,

		/// <summary>
		/// Meters
		/// </summary>
		[DefaultText("Meters", "Приборы учета")]
		MENU_METERS,

		/// <summary>
		/// Enter meters
		/// </summary>
		[DefaultText("Enter meters", "Показания")]
		MENU_TRANSFER_METERS,

		/// <summary>
		/// Appeals
		/// </summary>
		[DefaultText("Appeals", "Обращения")]
		MENU_APPEALS,
		
		/// <summary>
		/// Marketplace
		/// </summary>
		[DefaultText("Marketplace", "Услуги и сервисы")]
		MENU_MARKETPLACE,
		
		/// <summary>
		/// Bills and pays
		/// </summary>
		[DefaultText("Bills and pays", "Начисления и оплаты")]
		MENU_BILLS_AND_PAYS,

		/// <summary>
		/// CCTV
		/// </summary>
		[DefaultText("CCTV", "Видеонаблюдение")]
		MENU_CCTV,

		/// <summary>
		/// Polls
		/// </summary>
		[DefaultText("Polls", "Голосования")]
		MENU_POLLS,

		/// <summary>
		/// Notifications
		/// </summary>
		[DefaultText("Notifications", "Уведомления")]
		MENU_NOTIFICATION,

		/// <summary>
		/// Realties
		/// </summary>
		[DefaultText("Realties", "Недвижимость")]
		MENU_REALTIES,

		/// <summary>
		/// Settings
		/// </summary>
		[DefaultText("Settings", "Настройки")]
		MENU_SETTINGS,
		
		/// <summary>
		/// Действие
		/// </summary>
		[DefaultText("Action", "Действие")]
		ACTION,

		/// <summary>
		/// Передать
		/// </summary>
		[DefaultText("Transfer", "Передать")]
		TRANSFER,

		/// <summary>
		/// Bills
		/// </summary>
		[DefaultText("Bills", "Начисления")]
		BILLS_HISTORY,

		/// <summary>
		/// Payments
		/// </summary>
		[DefaultText("Payments", "Оплаты")]
		PAYMENTS_HISTORY,

		/// <summary>
		/// Make a payment
		/// </summary>
		[DefaultText("Make a payment", "Оплатить онлайн")]
		PAY_ONLINE,
		
		/// <summary>
		/// Ruble sign
		/// </summary>
		[DefaultText("₽", "₽")]
		RUBLE,
		
		/// <summary>
		/// Payment amount
		/// </summary>
		[DefaultText("Payment amount", "К оплате")]
		AMOUNT_TO_PAY_PREFIX,
		
		/// <summary>
		/// Overpayment
		/// </summary>
		[DefaultText("Overpayment", "Переплата")]
		OVERPAYMENT,
		
		/// <summary>
		/// Overpayment detected...
		/// </summary>
		[DefaultText("Overpayment detected", "Переплата на лицевом счете")]
		OVERPAYMENT_DETECTED,
		
		/// <summary>
		/// Current account state is...
		/// </summary>
		[DefaultText("Current account status: ", "Состояние лицевого счета: ")]
		ACCOUNT_STATE,
		
		/// <summary>
		/// Proceed with payment? block title
		/// </summary>
		[DefaultText("Proceed with payment?", "Продолжить процесс оплаты?")]
		PROCEED_WITH_PAYMENT,
		
		/// <summary>
		/// Payment amount
		/// </summary>
		[DefaultText("Payment amount", "Сумма к оплате")]
		PAYMENT_AMOUNT,
		
		/// <summary>
		/// Payment amount validation error message
		/// </summary>
		[DefaultText("Please, check payment amount correctness", "Проверьте правильность суммы оплаты")]
		PAYMENT_AMOUNT_VALIDATION_MESSAGE,
		
		/// <summary>
		/// Enter email for payment receipt
		/// </summary>
		[DefaultText("Enter email for payment receipt", "Ваш email для получения чека")]
		EMAIL_FOR_RECEIPT,
		
		/// <summary>
		/// Email validation error message
		/// </summary>
		[DefaultText("Please, check email correctness", "Проверьте правильность ввода email")]
		EMAIL_VALIDATION_MESSAGE,
		
		/// <summary>
		/// Information
		/// </summary>
		[DefaultText("Information", "Информация")]
		INFORMATION,

		/// <summary>
		/// No items to display
		/// </summary>
		[DefaultText("No items to display", "Нет элементов для отображения")]
		NO_DATA_TO_DISPLAY,

		/// <summary>
		/// Loading...
		/// </summary>
		[DefaultText("Loading", "Загрузка")]
		LOADING,

		/// <summary>
		/// Data loading...
		/// </summary>
		[DefaultText("Data loading", "Загрузка данных")]
		DATA_LOADING,

		/// <summary>
		/// News are loading...
		/// </summary>
		[DefaultText("News loading", "Загрузка новостей")]
		NEWS_LOADING,

		/// <summary>
		/// Vote
		/// </summary>
		[DefaultText("Make a vote", "Проголосовать")]
		VOTE,

		/// <summary>
		/// Data is submitted successfully. Thanks.
		/// </summary>
		[DefaultText("Data is submitted successfully. Thanks.", "Информация успешно отправлена. Спасибо")]
		DATA_SUBMISSION_CONFIRMATION,
		
		/// <summary>
		/// Poll answered.
		/// </summary>
		[DefaultText("Your vote has been counted", "Ваш голос учтён")]
		POLL_ANSWERED,

		/// <summary>
		/// Your Choice
		/// </summary>
		[DefaultText("Your choice", "Ваш выбор")]
		YOUR_CHOICE,

		/// <summary>
		/// Your answer
		/// </summary>
		[DefaultText("Your answer", "Ваш ответ")]
		YOUR_ANSWER,

		/// <summary>
		/// Your feedback
		/// </summary>
		[DefaultText("Your feedback", "Ваша оценка")]
		YOUR_RATING,

		/// <summary>
		/// Average rating
		/// </summary>
		[DefaultText("Average rating", "Средняя оценка")]
		AVERAGE_RATING,

		/// <summary>
		/// Load more
		/// </summary>
		[DefaultText("Load more ...", "Загрузить еще ...")]
		LOAD_MORE,

		/// <summary>
		/// Невозможно передать указанные показания
		/// </summary>
		[DefaultText("Input error", "Ошибка ввода")]
		TRANSFER_METERS_INPUT_ERROR,

		/// <summary>
		/// Check your readings and try again
		/// </summary>
		[DefaultText("Check readings and try again", "Проверьте показания и попробуйте снова")]
		TRANSFER_METERS_INPUT_ERROR_DESCRIPTION,

		/// <summary>
		/// Превышены лимиты потребления
		/// </summary>
		[DefaultText("Consumption exeeded limits", "Расход превышает допустимые нормы")]
		TRANSFER_METERS_LIMIT_EXEEDED,

		/// <summary>
		/// Check your readings and try again or contact management company
		/// </summary>
		[DefaultText("Check readings and try again or contact management company", "Проверьте показания и попробуйте снова")]
		TRANSFER_METERS_LIMIT_EXEEDED_DESCRIPTION,

		/// <summary>
		/// Не введено ни одного показания
		/// </summary>
		[DefaultText("Enter value", "Введите значение")]
		TRANSFER_METERS_LEFT_EMPTY,

		/// <summary>
		/// Enter values to send readings
		/// </summary>
		[DefaultText("Please enter values to send readings", "Для передачи показаний нужно ввести значения")]
		TRANSFER_METERS_LEFT_EMPTY_DESCRIPTION,

		/// <summary>
		/// Takes two format arguments, the lower bound as {0} and the upper as {1}, in the same
		/// order in both languages. Passing fewer than two arguments makes string.Format throw.
		/// </summary>
		[DefaultText("Expecting value between {0} and {1}", "Ожидаемое значение между {0} и {1}")]
		TRANSFER_METERS_EXPECTING_VALUE,

		/// <summary>
		/// Day
		/// </summary>
		[DefaultText("Day", "День")]
		METER_PLAN_ELECTRICITY_DAY,

		/// <summary>
		/// Night
		/// </summary>
		[DefaultText("Night", "Ночь")]
		METER_PLAN_ELECTRICITY_NIGHT,

		/// <summary>
		/// P1
		/// </summary>
		[DefaultText("P1", "Т1")]
		METER_PLAN_T1,
		
		/// <summary>
		/// P2
		/// </summary>
		[DefaultText("P2", "Т2")]
		METER_PLAN_T2,
		
		/// <summary>
		/// P3
		/// </summary>
		[DefaultText("P3", "Т3")]
		METER_PLAN_T3,
		
		/// <summary>
		/// P
		/// </summary>
		[DefaultText("P", "Т")]
		METER_PLAN_GENERAL_SHORT,
		
		/// <summary>
		/// Date format
		/// </summary>
		[DefaultText("{1} {2}, {0}", "{2} {1}, {0}")]
		DATE_YYYY_MM_DD,
		
		/// <summary>
		/// Realty
		/// </summary>
		[DefaultText("Property", "Объект недвижимости")]
		REALTY_OBJECT,
		
		/// <summary>
		/// Appeal subject
		/// </summary>
		[DefaultText("Subject", "Тема обращения")]
		APPEAL_SUBJECT,

		/// <summary>
		/// Appeal message
		/// </summary>
		[DefaultText("Message", "Сообщение")]
		APPEAL_MESSAGE,

		/// <summary>
		/// Send an appeal
		/// </summary>
		[DefaultText("Submit", "Отправить обращение")]
		SEND_APPEAL,

		/// <summary>
		/// Send a problem request
		/// </summary>		
		[DefaultText("Submit", "Отправить заявку")]
		SEND_PROBLEM_REQUEST,

		/// <summary>
		/// Your message goes here..
		/// </summary>
		[DefaultText("Your message goes here..", "Ваше сообщение")]
		YOUR_MESSAGE,

		/// <summary>
		/// News (Название типа контента "новости")
		/// </summary>
		[DefaultText("News", "Новость")]
		NEWS_ITEM,

		/// <summary>
		/// News
		/// </summary>
		[DefaultText("News", "Новости")]
		MENU_NEWS,

		/// <summary>
		/// Newspaper
		/// </summary>
		[DefaultText("Newspaper", "Газета")]
		MENU_NEWSPAPER,

		/// <summary>
		/// Video
		/// </summary>
		[DefaultText("Video", "Видео")]
		MENU_VIDEO,

		/// <summary>
		/// ProblemRequests
		/// </summary>
		[DefaultText("Problem requests", "Заявки")]
		MENU_PROBLEM_REQUEST,

		/// <summary>
		/// ProblemType
		/// </summary>
		[DefaultText("Problem type", "Неисправность")]
		PROBLEM_TYPE,

		/// <summary>
		/// ProblemRequestDetails
		/// </summary>
		[DefaultText("Problem request details", "Текст заявки")]
		PROBLEM_REQUEST_MESSAGE,

		/// <summary>
		/// Your message goes here..
		/// </summary>
		[DefaultText("Your message goes here..", "Опишите выявленную неисправность")]
		DETAILS_PLACEHOLDER,

		/// <summary>
		/// Attachment
		/// </summary>
		[DefaultText("Attachment", "Вложение")]
		ATTACHMENT,

		/// <summary>
		/// Go to meters page
		/// </summary>
		[DefaultText("Go to meters page", "К приборам учета")]
		GO_METER,

		/// <summary>
		/// Go to transfer meter values
		/// </summary>
		[DefaultText("Go to transfer meter values", "Передать показания")]
		GO_SEND_METERS,
		
		/// <summary>
		/// Make a payment
		/// </summary>
		[DefaultText("Make a payment", "Оплатить")]
		GO_ACCOUNT,

		/// <summary>
		/// Go to appeal
		/// </summary>
		[DefaultText("Go to appeal", "Перейти к обращению")]
		GO_APPEAL,

		/// <summary>
		/// Go to problem request
		/// </summary>
		[DefaultText("Go to problem request", "Перейти к заявке")]
		GO_PROBLEM_REQUEST,

		/// <summary>
		/// Go to poll
		/// </summary>
		[DefaultText("Go to poll", "Перейти к голосованию")]
		GO_POLL,

		/// <summary>
		/// Go to App Store
		/// </summary>
		[DefaultText("Go to app store", "Перейти в магазин приложений")]
		GO_APP_STORE,

		/// <summary>
		/// Go to (external link)
		/// </summary>
		[DefaultText("Go", "Перейти")]
		GO_EXTERNAL_LINK,

		/// <summary>
		/// Choose desired date and time
		/// </summary>
		[DefaultText("Choose a convenient time to visit a specialist", "Выберите удобное время для прихода мастера")]
		CHOOSE_DESIRED_DATE_TIME,

		/// <summary>
		/// DesiredDate
		/// </summary>
		[DefaultText("Date", "Дата")]
		DATE,

		/// <summary>
		/// DesiredTime
		/// </summary>
		[DefaultText("Time", "Время")]
		TIME,

		/// <summary>
		/// Date and time
		/// </summary>
		[DefaultText("Date and time", "Дата и время")]
		DATETIME,

		/// <summary>
		/// Porch
		/// </summary>
		[DefaultText("Porch", "Подъезд")]
		PORCH,

		/// <summary>
		/// Floor
		/// </summary>
		[DefaultText("Floor", "Этаж")]
		FLOOR,

		/// <summary>
		/// ProblemRequest
		/// </summary>
		[DefaultText("Problem request", "Заявка")]
		PROBLEM_REQUEST,

		/// <summary>
		/// New problem request
		/// </summary>
		[DefaultText("New", "Новая")]
		NEW,

		/// <summary>
		/// Problem request in progress
		/// </summary>
		[DefaultText("Employee assigned", "Назначен исполнитель")]
		EMPLOYEE_ASSIGNED,

		/// <summary>
		/// Problem request done
		/// </summary>
		[DefaultText("Done", "Выполнена")]
		DONE,

		/// <summary>
		/// Problem request closed
		/// </summary>
		[DefaultText("Closed", "Закрыта")]
		CLOSED,

		/// <summary>
		/// Problem request cancelled
		/// </summary>
		[DefaultText("Cancelled", "Отменена")]
		CANCELLED,

		/// <summary>
		/// Phone number
		/// </summary>
		[DefaultText("Phone number", "Номер телефона")]
		PHONE_NUMBER,

		/// <summary>
		/// Phone number's placeholder
		/// </summary>
		[DefaultText("", "+79123456789")]
		PHONE_NUMBER_PLACEHOLDER,

		/// <summary>
		/// Ok
		/// </summary>
		[DefaultText("Ok", "Ок")]
		OK,

		/// <summary>
		/// Realty removal confirmation
		/// </summary>
		[DefaultText("Are you sure to remove '{0}' from your realty list?", "Удалить '{0}' из списка ваших объектов недвижимости?")]
		SURE_TO_REMOVE_REALTY_FORMAT,

		/// <summary>
		/// Add realty
		/// </summary>
		[DefaultText("Add realty", "Добавить недвижимость")]
		ADD_REALTY,

		/// <summary>
		/// Welcome!
		/// </summary>
		[DefaultText("Welcome!", "Добро пожаловать!")]
		WELCOME_LABEL,

		/// <summary>
		/// Attach realty to your account
		/// </summary>
		[DefaultText("To start working with the app please add account number and address to your profile", "Чтобы начать работу с приложением добавьте адрес и лицевой счёт к аккаунту")]
		TO_START_LABEL,

		/// <summary>
		/// Phone number already registered
		/// </summary>
		[DefaultText("Number already registered", "Номер телефона уже зарегистрирован")]
		PHONENUMBER_ALREADY_EXISTS,

		/// <summary>
		/// Registration password hint
		/// </summary>
		[DefaultText("Password should be at least 6 chars long", "Придумайте пароль, состоящий не менее чем из 6 символов")]
		REGISTRATION_HINT,

		/// <summary>
		/// Registration button
		/// </summary>
		[DefaultText("Sign Up", "Зарегистрироваться")]
		REGISTRATION_BUTTON_LABEL,

		/// <summary>
		/// Password placeholder
		/// </summary>
		[DefaultText("Enter password", "Введите пароль")]
		REGISTRATION_PASSWORD_PLACEHOLDER,

		/// <summary>
		/// Registration
		/// </summary>
		[DefaultText("Sign Up", "Регистрация")]
		REGISTRATION_LABEL,

		/// <summary>
		/// Registration phone number placeholder
		/// </summary>
		[DefaultText("4000000000", "9000000000")]
		REGISTRATION_PHONENUMBER_PLACEHOLDER,

		/// <summary>
		/// Confirmation code
		/// </summary>
		[DefaultText("Confirm phone number", "Подтверждение мобильного телефона")]
		CONFIRMPHONE_LABEL,

		/// <summary>
		/// Confirmation code was sent...
		/// </summary>
		[DefaultText("Confirmation code sent to {0}", "Код подтверждения был отправлен на номер {0}")]
		CONFIRMPHONE_SMS_SENT_FORMAT,

		/// <summary>
		/// Confirmation code was...
		/// </summary>
		[DefaultText("Confirmation code was sent previously to {0}", "Код подтверждения ранее был отправлен на номер {0}")]
		CONFIRMPHONE_SMS_SENT_PREVIOUSLY_FORMAT,

		/// <summary>
		/// Confirmation code needs to be resent
		/// </summary>
		[DefaultText("Confirmation code outdated. Use \"Resend\" to create new confirmation code", "С момента отправления кода прошло слишком много времени. Воспользуйтесь ссылкой \"Повторить код\"")]
		CONFIRMPHONE_NEED_TO_RESEND,

		/// <summary>
		/// Confirmation code is sending...
		/// </summary>
		[DefaultText("Confirmation code sending", "Отправка сообщения")]
		CONFIRMPHONE_HINT_SENDING_SMS,

		/// <summary>
		/// Confirmation code is sending...
		/// </summary>
		[DefaultText("Confirmation code sending to {0}", "Отправка кода подтверждения на номер {0}")]
		CONFIRMPHONE_HINT_SENDING_SMS_TO_NUMBER_FORMAT,

		/// <summary>
		/// Confirmation code is resending...
		/// </summary>
		[DefaultText("Resending confirmation code to {0}", "Повтораная отправка кода подтверждения на номер {0}")]
		CONFIRMPHONE_HINT_RESENDING_SMS_TO_NUMBER_FORMAT,

		/// <summary>
		/// Sending limits exceeded
		/// </summary>
		[DefaultText("You have run out of code sending limits, try again tomorrow", "Вы исчерпали лимит отправлений кода, попробуйте снова завтра")]
		CONFIRMPHONE_HINT_LIMITS_EXCEEDED,

		/// <summary>
		/// No active codes to resend
		/// </summary>
		[DefaultText("There are no codes for your phone number", "Для Вашего номера нет активных кодов")]
		CONFIRMPHONE_HINT_NO_RESEND_AVAILABLE,

		/// <summary>
		/// Confirmation code has been resent
		/// </summary>
		[DefaultText("Code have been resent to {0}", "Код был переотправлен на номер {0}")]
		CONFIRMPHONE_HINT_RESENT_FORMAT,

		/// <summary>
		/// Confirmation code is already sent
		/// </summary>
		[DefaultText("Confirmation code has already been sent to your number", "На Ваш номер уже отправлен код")]
		CONFIRMPHONE_HINT_ALREADY_SENT,

		/// <summary>
		/// Error sending SMS with confirmation code
		/// </summary>
		[DefaultText("Error sending SMS to {0}. Please check number and try again", "Ошибка отправки сообщения на номер {0}. Проверьте введённый номер и повторите снова")]
		CONFIRMPHONE_ERROR_SEND_SMS_FORMAT,

		/// <summary>
		/// Confirmation code
		/// </summary>
		[DefaultText("Code", "Код")]
		CODE,

		/// <summary>
		/// Next
		/// </summary>
		[DefaultText("Next", "Далее")]
		NEXT,

		/// <summary>
		/// Didn't receive code message
		/// </summary>
		[DefaultText("didn't get the code after 3 minutes?", "не пришёл код в течении 3 минут?")]
		CONFIRMPHONE_RESEND_MESSAGE,

		/// <summary>
		/// Send confirmation code again
		/// </summary>
		[DefaultText("Resend code", "Отправить код повторно")]
		CONFIRMPHONE_RESEND_BUTTON_LABEL,

		/// <summary>
		/// Wrong confirmation code
		/// </summary>
		[DefaultText("Wrong confirmation code", "Неправильный код подтверждения")]
		CONFIRMPHONE_WRONG_CODE,

		/// <summary>
		/// Registration phone number invalid
		/// </summary>
		[DefaultText("Phone number invalid", "Введён неверный номер телефона")]
		REGISTRATION_PHONE_INVALID,
		
		/// <summary>
		/// Phone number placeholder
		/// </summary>
		[DefaultText("Phone number", "Телефон")]
		LOGIN_PHONENUMBER_PLACEHOLDER,
		
		/// <summary>
		/// Enter your phone number
		/// </summary>
		[DefaultText("Enter your phone number", "Введите ваш номер телефона")]
		ENTERING_NUMBER_LABEL,
		
		/// <summary>
		/// SignIn
		/// </summary>
		[DefaultText("Sign In", "Вход в систему")]
		LOGIN_LABEL,
		
		/// <summary>
		/// SignIn for existing users
		/// </summary>
		[DefaultText("Sign In for existing users", "Вы - зарегистрированный пользователь")]
		LOGIN_FOR_EXISTING_LABEL,
		
		/// <summary>
		/// Password placeholder
		/// </summary>
		[DefaultText("Password", "Пароль")]
		LOGIN_PASSWORD_PLACEHOLDER,

		/// <summary>
		/// Enter in the system
		/// </summary>
		[DefaultText("Sign In", "Войти в систему")]
		LOGIN_BUTTON_LABEL_ENTER,
		
		/// <summary>
		/// Phone number format validation error
		/// </summary>
		[DefaultText("Phone number invalid", "Введён неверный номер телефона")]
		LOGIN_PHONE_INVALID,

		/// <summary>
		/// Short password
		/// </summary>
		[DefaultText("Password can't be shorter than 6 chart", "Пароль не может быть короче 6 символов")]
		LOGIN_PASSWORD_TOO_SHORT,

		/// <summary>
		/// You forgot your password?
		/// </summary>
		[DefaultText("Recover password", "Восстановить пароль")]
		LOGIN_RECOVER_PASSWORD_LABEL,

		/// <summary>
		/// Button label for the step that confirms the entered phone number.
		/// </summary>
		[DefaultText("Confirm number", "Подтвердить номер")]
		CONFIRMPHONE_BUTTON_LABEL,

		/// <summary>
		/// Prompt for the password field on the sign-in flow.
		/// </summary>
		[DefaultText("Enter password", "Введите пароль")]
		LOGIN_ENTER_PASSWORD,

		/// <summary>
		/// Shown when the entered phone number already belongs to an account, so only the password
		/// remains to be entered.
		/// </summary>
		[DefaultText("You are registered user already. Please, enter password", "Вы уже зарегистрированы. Осталось ввести пароль Вашей учетной записи")]
		LOGIN_EXISTING_ENTER_PASSWORD,

		/// <summary>
		/// Shown when the entered phone number has no account yet, so the flow continues as a
		/// sign-up.
		/// </summary>
		[DefaultText("You are new user.", "Вы впервые регистрируетесь в приложении")]
		LOGIN_NEW_USER,

		/// <summary>
		/// Final message after sign-up succeeds.
		/// </summary>
		[DefaultText("Successfully Signed Up", "Регистрация завершена")]
		REGISTRATION_COMPLETE,

		/// <summary>
		/// Same texts as ENTERING_NUMBER_LABEL under a separate key, so either can be reworded
		/// without changing the other.
		/// </summary>
		[DefaultText("Enter your phone number", "Введите ваш номер телефона")]
		ENTER_PHONENUMBER,

		/// <summary>
		/// Variant of ENTER_PHONENUMBER that also asks the user to check the number.
		/// </summary>
		[DefaultText("Enter and check your phone number", "Введите и проверьте ваш номер телефона")]
		ENTER_AND_CHECK_PHONENUMBER,
		
		/// <summary>
		/// Are you sure to change email?
		/// </summary>
		[DefaultText("Are you sure ?", "Вы получите письмо на новый адрес со ссылкой для подтвержения. Продолжить смену email?")]
		EMAIL_CHANGE_CONFIRM,

		/// <summary>
		/// Please, enter value
		/// </summary>
		[DefaultText("Please, enter value", "Пожалуйста, заполните поле")]
		EMPTY_ENTRY_VALIDATION,
		
		/// <summary>
		/// Enter appeal subject
		/// </summary>
		[DefaultText("Please, enter appeal subject", "Введите тему обращения")]
		ENTER_APPEAL_SUBJECT_PLACEHOLDER,

		/// <summary>
		/// Please, input correct email
		/// </summary>
		[DefaultText("Please, check correctness of your email address", "Проверьте правильность ввода email")]
		CHECK_EMAIL_VALID,

		/// <summary>
		/// min
		/// </summary>
		[DefaultText("min", "мин")]
		MINUTES_SHORT,

		/// <summary>
		/// Placeholder for the new-password field in password recovery.
		/// </summary>
		[DefaultText("New password", "Новый пароль")]
		RECOVERY_NEW_PASSWORD_PLACEHOLDER,

		/// <summary>
		/// Phone number unregistered
		/// </summary>
		[DefaultText("Phone number unregistered", "Номер телефона не зарегистрирован")]
		PHONE_UNREGISTERED,

		/// <summary>
		/// Shown when checking the phone number fails, as distinct from PHONE_UNREGISTERED, where
		/// the check succeeds but finds no account.
		/// </summary>
		[DefaultText("Error validating phone number", "Ошибка проверки номера")]
		PHONE_VALIDATING_ERROR,

		/// <summary>
		/// Heading or prompt for choosing a new password during recovery.
		/// </summary>
		[DefaultText("Create new password", "Введите новый пароль")]
		ENTER_NEW_PASSWORD,

		/// <summary>
		/// Shown when saving the new password fails.
		/// </summary>
		[DefaultText("Error changing new password", "Ошибка смены пароля")]
		ENTER_NEW_PASSWORD_ERROR,

		/// <summary>
		/// Shown when the new password is rejected. The stated 6-character minimum matches
		/// REGISTRATION_HINT and LOGIN_PASSWORD_TOO_SHORT, so all three must change together if the
		/// rule changes.
		/// </summary>
		[DefaultText("Create new password with at least 6 chars", "Создайте новый пароль не меньше 6 символов")]
		ENTER_NEW_PASSWORD_BAD_PASSWORD,

		/// <summary>
		/// Confirmation after the password has been changed.
		/// </summary>
		[DefaultText("Password successfully changed", "Пароль успешно изменён")]
		PASSWORD_CHANGED,

		/// <summary>
		/// Change password
		/// </summary>
		[DefaultText("Change password", "Изменить пароль")]
		RECOVERY_CHANGE_PASSWORD_BUTTON_LABEL,

		/// <summary>
		/// Send confirmation code
		/// </summary>
		[DefaultText("Send confirmation code", "Отправить код подтверждения")]
		RECOVERY_ENTER_PHONE_BUTTON_LABEL,

		/// <summary>
		/// Password recovery
		/// </summary>
		[DefaultText("Password recovery", "Восстановление пароля")]
		RECOVERY_LABEL,
		
		/// <summary>
		/// Takes two format arguments, {0} and {1}, forming the cut-off day of the billing period,
		/// for example a day number and a month name from the *_DATE entries. The period itself is
		/// not named, unlike the three-argument entry below. The two keys differ only slightly in
		/// spelling, so choose by argument count.
		/// </summary>
		[DefaultText("Transfer meters values until {0} {1} inclusive", "Прием показаний производится до {0} {1} включительно")]
		TRANSFER_VALUES_UNTILL_BILLING_PERIOD_DAY_FORMAT,

		/// <summary>
		/// Takes three format arguments: {0} is the period the readings are for, and {1} {2} form
		/// the cut-off day. The argument order is the same in both languages. Supplying only two
		/// arguments makes string.Format throw.
		/// </summary>
		[DefaultText("Transfer meters values for {0} until {1} {2} inclusive", "Показания за {0} принимаются до {1} {2} включительно")]
		TRANSFER_VALUES_UNTIL_BILLING_PERIOD_DAY_FORMAT,

		/// <summary>
		/// Shown when there are no readings to transfer.
		/// </summary>
		[DefaultText("Nothing to transfer", "Нечего передавать")]
		NOTHING_TO_TRANSFER,

		/// <summary>
		/// Takes one format argument, the day count. The English text puts the count first, while
		/// the Russian text puts it at the end after a colon.
		/// </summary>
		[DefaultText("{0} days until next maintenance", "До следующей поверки осталось дней: {0}")]
		DAYS_TILL_NEXT_MAINTENANCE_FORMAT,

		/// <summary>
		/// Истек срок поверки
		/// </summary>
		[DefaultText("Maintenance required", "Истек срок поверки")]
		MAINTENANCE_REQUIRED,

		/// <summary>
		/// Прибор учёта квалифицирован как непригодный
		/// </summary>
		[DefaultText("Meter is not working properly", "Прибор учёта признан неисправным")]
		METER_IS_NOT_WORKING,

		/// <summary>
		/// Not all fields are filled out
		/// </summary>
		[DefaultText("Please, fill all required fields", "Проверьте, пожалуйста, все ли поля заполнены.")]
		NULL_OR_EMPTY_DATA,
		
		/// <summary>
		/// Problem type is not selected.
		/// </summary>
		[DefaultText("Please, select problem type", "Пожалуйста, выберите тип неисправности")]
		NULL_OR_EMPTY_PROBLEM_TYPE,

		/// <summary>
		/// Floor is not selected
		/// </summary>
		[DefaultText("Please, fill the floor", "Пожалуйста, выберите этаж")]
		NULL_OR_EMPTY_FLOOR,

		/// <summary>
		/// Porch is not selected
		/// </summary>
		[DefaultText("Please, fill the porch", "Пожалуйста, выберите тип подъезд")]
		NULL_OR_EMPTY_PORCH,

		/// <summary>
		/// Mobile phone number is not filled
		/// </summary>
		[DefaultText("Please, fill the phone number", "Пожалуйста, введите контактный номер телефона")]
		NULL_OR_EMPTY_PHONE,

		/// <summary>
		/// Desired date and time is not filled
		/// </summary>
		[DefaultText("Please, fill the desired data and time", "Проверьте, введите желаемое время")]
		NULL_OR_EMPTY_DESIRED_DATETIME,

		/// <summary>
		/// File is too large or not a valid document
		/// </summary>
		[DefaultText("File is too large or not a valid document", "Прикрепленный файл слишком большой или не является документом.")]
		FILES_ERROR,

		/// <summary>
		/// Problem request can't be sent now
		/// </summary>
		[DefaultText("Can't send problem request. Please, try again later", "Заявка не может быть отправлена сейчас. Повторите попытку позднее")]
		PROBLEM_REQUEST_LIMIT_EXCEED,

		/// <summary>
		/// Poll is deactivated
		/// </summary>
		[DefaultText("Poll is already deactivated", "Опрос уже завершен. Ответы не принимаются")]
		POLL_DEACTIVATED,

		/// <summary>
		/// Already submitted
		/// </summary>
		[DefaultText("Your answer is received", "Ваш ответ уже был учтен")]
		ALREADY_SUBMITTED,

		/// <summary>
		/// Question is compulsory
		/// </summary>
		[DefaultText("Please, answer on all compulsory questions", "Пожалуйста, укажите ответ на обязательный вопрос")]
		QUESTION_IS_COMPULSORY,

		/// <summary>
		/// Poll's results are not available
		/// </summary>
		[DefaultText("Poll results are unavailable", "Результат голосования недоступен")]
		NO_RESULTS_AVAILABLE,

		/// <summary>
		/// No access
		/// </summary>
		[DefaultText("No access", "Нет доступа")]
		NO_ACCESS,

		/// <summary>
		/// Invalid or empty data
		/// </summary>
		[DefaultText("Invalid or empty data", "Неверные или пустые данные")]
		INVALID_OR_EMPTY_DATA,

		/// <summary>
		/// Flashlight switch
		/// </summary>
		[DefaultText("Flashlight", "Фонарик")]
		FLASHLIGHT,

		/// <summary>
		/// App has no permission to access the requested device (camera, etc)
		/// </summary>
		[DefaultText("App has no permissions to perform your request", "Приложение не имеет прав для выполнения операции")]
		NO_PERMISSIONS,

		/// <summary>
		/// Light theme
		/// </summary>
		[DefaultText("Light", "Светлая")]
		THEME_LIGHT,

		/// <summary>
		/// Dark theme
		/// </summary>
		[DefaultText("Dark", "Темная")]
		THEME_DARK,

		/// <summary>
		/// Auto-select theme based on OS
		/// </summary>
		[DefaultText("Auto (OS)", "Автовыбор (ОС)")]
		THEME_AUTO,

		/// <summary>
		/// No problem requests
		/// </summary>
		[DefaultText("You haven't requests to display yet", "У вас еще нет заявок по этому адресу")]
		PROBLEM_REQUEST_NO_DATA,

		/// <summary>
		/// No appeals
		/// </summary>
		[DefaultText("You haven't appeals to display yet", "У вас еще нет обращений по этому адресу")]
		APPEALS_NO_DATA,

		/// <summary>
		/// No polls
		/// </summary>
		[DefaultText("You haven't active polls to display", "Открытых голосований на данный момент нет")]
		POLLS_NO_DATA,

		/// <summary>
		/// No meters
		/// </summary>
		[DefaultText("You haven't meters here to display", "В этом помещении нет приборов учета")]
		METERS_NO_DATA,

		/// <summary>
		/// No services
		/// </summary>
		[DefaultText("", "В данной категории пока нет доступных услуг")]
		SERVICES_NO_DATA,

		/// <summary>
		/// No user orders
		/// </summary>
		[DefaultText("", "У вас еще нет заказанных услуг")]
		USERORDERS_NO_DATA,
		
		/// <summary>
		/// Appeal is sent successfully
		/// </summary>
		[DefaultText("Appeal is sent successfully. Thanks.", "Обращение успешно отправлено. Спасибо")]
		APPEAL_SEND_SUCCESS,

		/// <summary>
		/// Problem request is sent successfully
		/// </summary>
		[DefaultText("Your problem request is sent successfully. Thanks.", "Заявка успешно отправлена. Спасибо")]
		PROBLEM_REQUEST_SEND_SUCCESS,

		/// <summary>
		/// Thank you for rating
		/// </summary>
		[DefaultText("Thank you for rating!", "Благодарим вас за оценку!")]
		PROBLEM_REQUEST_RATING_SEND_SUCCESS,

		/// <summary>
		/// Max file size is 6 Mb
		/// </summary>
		[DefaultText("Max file size is 6 Mb", "Максимальный размер файла 6 Мб")]
		MAX_FILE_SIZE_6MB,

		/// <summary>
		/// Bill payment info message
		/// </summary>
		[DefaultText("We accept cards of any banks. No commission charged", "К оплате принимаются карты любых банков. Комиссия не взимается")]
		BILLS_PAYMENTS_INFO_MESSAGE,

		/// <summary>
		/// Meters info message
		/// </summary>
		[DefaultText("Track meter status and resource usage", "Отслеживайте состояние счетчиков и объемы потребления ресурсов")]
		METERS_INFO_MESSAGE,

		/// <summary>
		/// Problem requests info message
		/// </summary>
		[DefaultText("Submit a troubleshooting request", "Подавайте заявки на устранение неисправностей")]
		PROBLEM_REQUESTS_INFO_MESSAGE,

		/// <summary>
		/// Appeals info message
		/// </summary>
		[DefaultText("Ask questions to the specialists and send documents.", "Задавайте вопросы специалистам УК и отправляйте документы")]
		APPEALS_INFO_MESSAGE,

		/// <summary>
		/// CCTV info messgage
		/// </summary>
		[DefaultText("View your home area on-line surveillance cameras.", "Просматривайте в режиме онлайн вашу придомовую территорию")]
		CCTV_INFO_MESSAGE,

		/// <summary>
		/// Marketplace category list info message
		/// </summary>
		[DefaultText("", "Заказывайте платные бытовые услуги из каталога")]
		MARKETPLACE_CATEGORY_LIST_MESSAGE,

		/// <summary>
		/// Marketplace service list info message
		/// </summary>
		[DefaultText("", "Заказывайте платные бытовые услуги из каталога")]
		MARKETPLACE_SERVICE_LIST_MESSAGE,

		/// <summary>
		/// Marketplace service view info message
		/// </summary>
		[DefaultText("", "Заказывайте платные бытовые услуги из каталога")]
		MARKETPLACE_SERVICE_VIEW_MESSAGE,

		/// <summary>
		/// Desired preffered date
		/// </summary>
		[DefaultText("", "Желаемая дата выполнения")]
		USER_ORDER_PREFERRED_DATE,

		/// <summary>
		/// Desired preffered time
		/// </summary>
		[DefaultText("", "Желаемое время выполнения")]
		USER_ORDER_PREFERRED_TIME,

		/// <summary>
		/// Comment
		/// </summary>
		[DefaultText("", "Ваш комментарий")]
		USER_ORDER_COMMENT,

		/// <summary>
		/// Comment placeholder
		/// </summary>
		[DefaultText("", "Укажите ваши пожелания к заказу")]
		USER_ORDER_COMMENT_PLACEHOLDER,

		/// <summary>
		/// Phone
		/// </summary>
		[DefaultText("", "Номер телефона")]
		USER_ORDER_PHONE,

		/// <summary>
		/// Email
		/// </summary>
		[DefaultText("", "Email")]
		USER_ORDER_EMAIL,

		/// <summary>
		/// User order is sent successfully
		/// </summary>
		[DefaultText("Your request has been sent successfully. Thanks.", "Заявка успешно отправлена. Спасибо")]
		USER_ORDER_SEND_SUCCESS,

		/// <summary>
		/// Search input placeholder
		/// </summary>
		[DefaultText("", "Поиск по услугам")]
		MARKETPLACE_SEARCH_INPUT_PLACEHOLDER,

		/// <summary>
		/// Payment is not available
		/// </summary>
		[DefaultText("Payment is not available at the moment", "Функция оплаты в данный момент недоступна")]
		PAYMENT_IS_NOT_AVAILABLE,

		/// <summary>
		/// Attachment count limit exceeded
		/// </summary>
		[DefaultText("Attachment's count limit exceeded", "Превышен лимит количества файлов")]
		ATTACHMENT_COUNT_LIMIT_EXCEEDED,

		/// <summary>
		/// Organization name of this build
		/// </summary>
		[DefaultText("City portal", "Городской портал")]
		MT_ORGNAME,
	}
}
