/*
 * Shows one meter scale reading in an entry field and checks it against the previous period's
 * reading. Assigning Model, either directly or by setting a MeterScale as BindingContext, fills
 * the scale indicator, the last-period label, the entry and the plan label. As the text changes,
 * the validation handlers parse it into model.EnteringValue and refresh the consumption label.
 * CheckValues then tests the entered value against the model's limits and shows or hides the
 * coloured notification box. It returns a status that callers can combine with HasValueChanged.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Views.Behaviours;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Views.Meters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class ScaleEntry : ContentView
    {
        /// <summary>
        /// Backing field for Model; it is null whenever the binding context is not a MeterScale.
        /// </summary>
        private MeterScale model;

        public ScaleEntry()
        {
            InitializeComponent();

            // Runs after InitializeComponent because ErrorColoredBox only exists once the XAML is
            // loaded; the box starts fully transparent.
            HideNotification();

            BindingContextChanged += ScaleEntry_BindingContextChanged;
        }

        private void ScaleEntry_BindingContextChanged(object sender, EventArgs e)
        {
            // Any other binding context, including null, clears the model. Assigning Model from
            // here writes the same object back to BindingContext.
            if (BindingContext is MeterScale)
            {
                Model = BindingContext as MeterScale;
            }
            else
            {
                Model = null;
            }
        }

        public MeterScale Model
        {
            get { return model; }
            set
            {
                model = value;
                BindingContext = model;

                //order of instructions is important!
                MeterScaleIndicator.SetNewDimentions(model?.IntegerDigitNum ?? 6, model?.FractionalDigitNum ?? 3, ',');
                UpdateConsumpationValue();
                // The last-period text is built only when there is a model, a non-zero month and a
                // last-period value; otherwise the label is blank.
                LastPeriodValueLabel.Text = (model != null && model.MonthOfLastPeriod != 0 && model.LastPeriodValue != null ? ("Показания за " + Welnolin.SmartCitySpace.Localization.Text.GetMonthByNum(model?.MonthOfLastPeriod ?? 0, Welnolin.SmartCitySpace.Localization.Lan.CURRENT, false) +
                        ": " + model?.LastPeriodValue.ToString() + " " + model?.ConsumptionValueMeteringUnit) : "");
                // A stored reading of 0 or null leaves the entry blank instead of showing "0".
                EntryScaleValue.Text = (model?.ExistingValue ?? 0) > 0 ? $"{model?.ExistingValue}" : "";

                if (model?.MeterPlan != null && model.IsPlanSpecified)
                {
                    PlanLabel.Text = $"({model.MeterPlan})";
                }

                PlanLabel.IsVisible = model?.IsPlanSpecified ?? false;

                // The indicator value is set last, after its dimensions have been applied above.
                MeterScaleIndicator.Value = model?.ExistingValue ?? 0;
            }
        }

        private void NumericValidationBehavior_OnValidationEmpty(object sender, EventArgs e)
        {
            // Only the indicator is reset; model.EnteringValue keeps its last parsed value.
            MeterScaleIndicator.Value = 0;

            UpdateConsumpationValue();
        }

        private void NumericValidationBehavior_OnValidationFailed(object sender, EventArgs e)
        {
            UpdateConsumpationValue();
        }

        private void UpdateConsumpationValue()
        {
            // The label is cleared when the entry is blank, nothing has been entered, or there is
            // no non-zero previous reading to subtract from.
            if (model == null || string.IsNullOrWhiteSpace(EntryScaleValue?.Text) || model.EnteringValue == 0 || model.LastPeriodValue == null || model.LastPeriodValue == 0)
            {
                ConsumpationValueLabel.Text = "";
            }
            else
            {
                // Example: EnteringValue 130.5 and LastPeriodValue 120 give "+10.5 " plus the
                // unit. 110 minus 120 shows "-10" because only positive results get a plus, and
                // zero shows "0" with no sign.
                var consumption = model.EnteringValue - (model.LastPeriodValue ?? 0);
                ConsumpationValueLabel.Text = (consumption > 0 ? "+" : "") + $"{consumption} {model.ConsumptionValueMeteringUnit}";
            }
        }

        private void NumericValidationBehavior_OnValidationPass(object sender, EventArgs e)
        {
            // Event args of any other type are ignored, so nothing is parsed or refreshed.
            if (e is TextChangedEventArgs)
            {
                var txt = (e as TextChangedEventArgs).NewTextValue?.Trim();
                // A comma decimal separator is turned into a dot before parsing, so "12,5" is
                // parsed as "12.5".
                if (null != txt && txt.IndexOf(',') >= 0)
                {
                    txt = txt.Replace(",", ".");
                }
                // If parsing fails, the indicator and model keep their old values, but the
                // consumption label is still recomputed from the current text.
                if (Parsers.TryParseDecimal(txt, out decimal value))
                {
                    MeterScaleIndicator.Value = value;
                    if (model != null) model.EnteringValue = value;
                }

                UpdateConsumpationValue();
            }
        }

        /// <summary>
        /// Makes every colour of the box transparent and turns off its frame and message, so it
        /// takes up no visible styling.
        /// </summary>
        internal void HideNotification()
        {
            ErrorColoredBox.IsWarningFrameEnabled = false;
            ErrorColoredBox.IsWarningMessageEnabled = false;
            ErrorColoredBox.IconGlyphColor = Color.Transparent;
            ErrorColoredBox.BackgroundColorWarning = Color.Transparent;
            ErrorColoredBox.BackgroundColor = Color.Transparent;
            ErrorColoredBox.BackgroundColorRegular = Color.Transparent;
            ErrorColoredBox.WarningColor = Color.Transparent;
            ErrorColoredBox.WarningTextColor = Color.Transparent;
            ErrorColoredBox.WarningHightlightColor = Color.Transparent;
        }

        private void ShowNotification(MeterValueStatus status, string heading, string description)
        {
            string limits = "";
            // Example: LastPeriodValue 100 with NegativeLimit 5 and PositiveLimit 20 appends an
            // expected range built from 95 and 120. The range always comes from ErrorLimits.
            if (model?.Settings?.ErrorLimits != null && model.LastPeriodValue != null && model.LastPeriodValue != decimal.Zero)
            {
                limits = ". " + string.Format(Text.Get(TT.TRANSFER_METERS_EXPECTING_VALUE, Lan.CURRENT), model.LastPeriodValue - model.Settings.ErrorLimits.NegativeLimit, model.LastPeriodValue + model.Settings.ErrorLimits.PositiveLimit);
            }

            ErrorColoredBox.IsWarningFrameEnabled = true;
            ErrorColoredBox.IsWarningMessageEnabled = true;

            // The message has three spans of the same small size: a bold heading, a ". "
            // separator, and the description followed by any limits suffix.
            var fs = new FormattedString();
            double size = Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label));
            fs.Spans.Add(new Span
            {
                Text = heading,
                FontAttributes = FontAttributes.Bold,
                FontSize = size
            });
            fs.Spans.Add(new Span
            {
                Text = ". ",
                FontSize = size
            });
            fs.Spans.Add(new Span
            {
                Text = description + limits,
                FontSize = size
            });
            ErrorColoredBox.WarningFormattedMessage = fs;

            ErrorColoredBox.WarningFormattedMessage = fs;

            switch (status)
            {
                case MeterValueStatus.Warning:
                    ErrorColoredBox.IconGlyphColor = Color.DarkOrange;
                    ErrorColoredBox.BackgroundColor = Color.LightGoldenrodYellow;
                    ErrorColoredBox.BackgroundColorRegular = Color.LightGoldenrodYellow;
                    ErrorColoredBox.WarningColor = Color.Orange;
                    ErrorColoredBox.WarningTextColor = Color.DarkOrange;
                    ErrorColoredBox.WarningHightlightColor = Color.LightGoldenrodYellow;
                    break;
                case MeterValueStatus.Error:
                    ErrorColoredBox.IconGlyphColor = Color.DarkRed;
                    ErrorColoredBox.BackgroundColor = Color.Green;
                    ErrorColoredBox.BackgroundColorRegular = Color.Orange;
                    ErrorColoredBox.WarningColor = Color.Blue;
                    ErrorColoredBox.WarningTextColor = Color.DarkRed;
                    ErrorColoredBox.WarningHightlightColor = Color.Pink;
                    break;
                case MeterValueStatus.OK:
                    ErrorColoredBox.IconGlyphColor = Color.Transparent;
                    ErrorColoredBox.BackgroundColorWarning = Color.Transparent;
                    ErrorColoredBox.BackgroundColor = Color.Transparent;
                    ErrorColoredBox.BackgroundColorRegular = Color.Transparent;
                    ErrorColoredBox.WarningColor = Color.Transparent;
                    ErrorColoredBox.WarningTextColor = Color.Transparent;
                    ErrorColoredBox.WarningHightlightColor = Color.Transparent;
                    break;
                // For an unlisted status the frame and message are already enabled, but the
                // colours keep whatever they were.
                default: return;
            }
        }

        private void ShowErrorNotification()
        {
            // A value outside ErrorLimits is shown with Warning styling.
            ShowNotification(MeterValueStatus.Warning, Text.Get(TT.TRANSFER_METERS_LIMIT_EXEEDED, Lan.CURRENT), Text.Get(TT.TRANSFER_METERS_LIMIT_EXEEDED_DESCRIPTION, Lan.CURRENT));
        }

        private void ShowImposibleNotification()
        {
            ShowNotification(MeterValueStatus.Error, Text.Get(TT.TRANSFER_METERS_INPUT_ERROR, Lan.CURRENT), Text.Get(TT.TRANSFER_METERS_INPUT_ERROR_DESCRIPTION, Lan.CURRENT));
        }

        private void ShowLeftEmptyNotification()
        {
            ShowNotification(MeterValueStatus.Warning, Text.Get(TT.TRANSFER_METERS_LEFT_EMPTY, Lan.CURRENT), Text.Get(TT.TRANSFER_METERS_LEFT_EMPTY_DESCRIPTION, Lan.CURRENT));
        }

        public bool HasValueChanged()
        {
            // False when there is no model; otherwise compares the parsed entry value with the
            // value loaded from the model.
            return model != null &&  model.EnteringValue != model.ExistingValue;
        }

        public MeterValueStatus CheckValues()
        {
            // A missing model is reported as Error without showing any notification.
            if (model == null)
            {
                return MeterValueStatus.Error;
            }

            if (string.IsNullOrWhiteSpace(EntryScaleValue.Text))
            {
                ShowLeftEmptyNotification();
                return MeterValueStatus.Error;
            }

            // Without a previous reading neither limit is checked, so any non-blank entry ends as
            // OK.
            if (model.LastPeriodValue.HasValue)
            {
                // ImpossibleLimits is checked before ErrorLimits, so a value failing both reports
                // Error rather than Warning.
                if (!model.Settings.ImpossibleLimits.IsFit((decimal)model?.LastPeriodValue, model?.EnteringValue ?? 0))
                {
                    ShowImposibleNotification();
                    return MeterValueStatus.Error;
                }

                if (!model.Settings.ErrorLimits.IsFit((decimal)model?.LastPeriodValue, model?.EnteringValue ?? 0))
                {
                    ShowErrorNotification();
                    return MeterValueStatus.Warning;
                }
            }

            // Passing every check clears any notification left from an earlier call.
            HideNotification();
            return MeterValueStatus.OK;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Tapping the surrounding area moves focus to the entry field.
            EntryScaleValue.Focus();
        }

        private void EntryScaleValue_Completed(object sender, EventArgs e)
        {
        }
    }
}
