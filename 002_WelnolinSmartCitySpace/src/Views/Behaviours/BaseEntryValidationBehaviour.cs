/*
 * Validates the text of an attached Entry or Editor through the overridable DoValidation and shows
 * the result by recolouring the field and optional labels. On attach it subscribes to TextChanged
 * and validates the current text right away. Each later text change, and each change of
 * IsValidationVisible, runs the same Validate step. Validate stores the result in
 * IsValidationSuccess and then either applies valid or invalid colours or resets everything to the
 * neutral look. Derived classes supply the rule and may read IsRequired; the base DoValidation
 * returns false, so the base alone always reports invalid.
 */
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    /// <summary>
    /// Базовый класс поведения для entry с валидацией
    /// </summary>
    public class BaseEntryValidationBehaviour : Behavior<InputView>, IValidationBehavior
    {
        /// <summary>
        /// Two-way, so a bound view model receives each validation result as it is computed.
        /// </summary>
        public static readonly BindableProperty IsValidationSuccessProperty =
            BindableProperty.Create(nameof(IsValidationSuccess), typeof(bool), typeof(BaseEntryValidationBehaviour), false, BindingMode.TwoWay);

        /// <summary>
        /// Registered as attached, but Validate reads it from the behaviour instance itself, so the
        /// label must be set on the behaviour for recolouring to happen.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.CreateAttached("Label", typeof(Label), typeof(BaseEntryValidationBehaviour), null, BindingMode.OneWay);

        public static readonly BindableProperty ValidationMessageLabelProperty =
            BindableProperty.CreateAttached("ValidationMessageLabel", typeof(Label), typeof(BaseEntryValidationBehaviour), null, BindingMode.OneWay);

        /// <summary>
        /// The change callback re-runs validation, so toggling visibility updates colours and the
        /// message label at once without waiting for a text change.
        /// </summary>
        public static readonly BindableProperty IsValidationVisibleProperty =
            BindableProperty.Create(nameof(IsValidationVisible), typeof(bool), typeof(BaseEntryValidationBehaviour), false, BindingMode.TwoWay, propertyChanged: ValidationVisiblePropertyChanged);

        /// <summary>
        /// Not read in this class; derived rules consult it, as the email behaviour does when
        /// deciding whether empty input fails.
        /// </summary>
        public static readonly BindableProperty IsRequiredProperty =
            BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(BaseEntryValidationBehaviour), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BaseEntryValidationBehaviour), Color.DarkGray, BindingMode.TwoWay);

        public static readonly BindableProperty InvalidTextColorProperty =
            BindableProperty.Create(nameof(InvalidTextColor), typeof(Color), typeof(BaseEntryValidationBehaviour), Color.OrangeRed, BindingMode.TwoWay);

        private InputView entry;

        protected override void OnAttachedTo(InputView entry)
        {
            // Kept so the visibility change callback can re-validate the attached field later.
            this.entry = entry;
            entry.BindingContextChanged += (sender, _) =>
            {
                // Copies the field's binding context onto the behaviour so bindings declared on
                // the behaviour's properties resolve against the same view model.
                BindingContext = ((BindableObject)sender).BindingContext;
            };

            // Only Entry and Editor are subscribed and validated; any other InputView is attached
            // but never checked.
            if (entry is Entry e)
            {
                e.TextChanged += OnEntryTextChanged;
                // Validates the text already present, so the state is correct before the user
                // types.
                Validate(e, e.Text);
            }

            if (entry is Editor ed)
            {
                ed.TextChanged += OnEntryTextChanged;
                Validate(ed, ed.Text);
            }

            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(InputView entry)
        {
            if (entry is Entry e)
            {
                // Removes the same handler added on attach, so a detached behaviour stops reacting
                // to text changes.
                e.TextChanged -= OnEntryTextChanged;
            }

            if (entry is Editor ed)
            {
                ed.TextChanged -= OnEntryTextChanged;
            }

            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Изменился текст в поле ввода
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Uses the event's new value rather than rereading the control's text.
            Validate((InputView)sender, args.NewTextValue);
        }

        /// <summary>
        /// Проверка текущего введённого текста
        /// </summary>
        /// <param name="entry">Текстовое поле ввода Entry или Editor</param>
        /// <param name="value">Значение, которое нужно проверить</param>
        private void Validate(InputView entry, string value)
        {
            // Example: with visibility on and DoValidation returning false, the field and name
            // label turn InvalidTextColor (OrangeRed by default) and the message label becomes
            // visible.
            bool isValid = DoValidation(value);
            IsValidationSuccess = isValid;
            SetValue(IsValidationSuccessProperty, isValid);

            // When hidden, the result is still stored, but the field looks neutral: normal colour
            // and no message.
            if (IsValidationVisible)
            {
                if (entry is Entry entry1)
                    entry1.TextColor = isValid ? TextColor : InvalidTextColor;

                if (entry is Editor editor1)
                    editor1.TextColor = isValid ? TextColor : InvalidTextColor;

                // Labels are optional; when none is set, only the field's colour changes.
                if (GetValue(ValidationMessageLabelProperty) is Label validationMessageLabel)
                {
                    validationMessageLabel.IsVisible = !isValid;
                }

                if (GetValue(LabelProperty) is Label namelabel)
                {
                    namelabel.TextColor = isValid ? TextColor : InvalidTextColor;
                }
            }
            else
            {
                if (entry is Entry entry1)
                    entry1.TextColor = TextColor;

                if (entry is Editor editor1)
                    editor1.TextColor = TextColor;

                if (GetValue(ValidationMessageLabelProperty) is Label validationMessageLabel)
                {
                    validationMessageLabel.IsVisible = false;
                }

                if (GetValue(LabelProperty) is Label namelabel)
                {
                    namelabel.TextColor = TextColor;
                }
            }
        }

        /// <summary>
        /// Выполнить валидацию
        /// </summary>
        /// <param name="text">Значение для проверки</param>
        /// <returns>Правильно ли введены данные</returns>
        public virtual bool DoValidation(string text)
        {
            // Default rule rejects every value; subclasses override it with the real check.
            return false;
        }

        /// <summary>
        /// Веренрулась ли корректная информация
        /// </summary>
        public virtual bool IsValid => IsValidationSuccess;

        /// <summary>
        /// Сообщение о неправильно заполеннном поле
        /// </summary>
        public virtual string ValidationMessage => string.Empty;

        /// <summary>
        /// Валидирована ли ирнформация корректно
        /// </summary>
        public bool IsValidationSuccess
        {
            get => (bool)GetValue(IsValidationSuccessProperty);
            set => SetValue(IsValidationSuccessProperty, value);
        }

        /// <summary>
        /// Static accessors for the attached properties, usable from XAML attached-property syntax
        /// on any bindable object.
        /// </summary>
        public static Label GetLabel(BindableObject view)
        {
            return (Label)view.GetValue(LabelProperty);
        }

        public static void SetLabel(BindableObject view, Label value)
        {
            view.SetValue(LabelProperty, value);
        }

        public static Label GetValidationMessageLabel(BindableObject view)
        {
            return (Label)view.GetValue(ValidationMessageLabelProperty);
        }

        public static void SetValidationMessageLabel(BindableObject view, Label value)
        {
            view.SetValue(ValidationMessageLabelProperty, value);
        }

        /// <summary>
        /// Отображать ли информацию о валидации
        /// </summary>
        public bool IsValidationVisible
        {
            get => (bool)GetValue(IsValidationVisibleProperty);
            set => SetValue(IsValidationVisibleProperty, value);
        }

        /// <summary>
        /// Изменилась ли видимость валидации
        /// </summary>
        /// <param name="bindable">Параметр, у которого вызван метод</param>
        /// <param name="oldValue">Старое значение</param>
        /// <param name="newValue">Новое значение</param>
        private static void ValidationVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The bindable is the behaviour itself, since the callback is registered on its own
            // property.
            var view = bindable as BaseEntryValidationBehaviour;

            // Before attachment the stored field is null, so neither branch runs and nothing is
            // validated.
            if (view.entry is Entry entry)
                view.Validate(view.entry, entry.Text);

            if (view.entry is Editor editor)
                view.Validate(view.entry, editor.Text);
        }

        /// <summary>
        /// Является ли поле обязательным для заполнения
        /// </summary>
        public bool IsRequired
        {
            get => (bool)GetValue(IsRequiredProperty);
            set => SetValue(IsRequiredProperty, value);
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public Color TextColor
        {
            // Colour for valid input and for every element when validation is hidden; DarkGray by
            // default.
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Цвет текста при неправилььном вводе
        /// </summary>
        public Color InvalidTextColor
        {
            // Used only while validation is visible and the value fails; OrangeRed by default.
            get => (Color)GetValue(InvalidTextColorProperty);
            set => SetValue(InvalidTextColorProperty, value);
        }
    }
}
