/*
 * A Xamarin.Forms view that shows one MeterFace's scales as ScaleEntry rows and limits them by the
 * model's send-value access. A BindingContext change sets Model, which clears the rows when the
 * instance differs and then calls Render. Render adds a row for each scale not yet shown and
 * switches between the access block and the rows. CheckValues and HasValueChanged walk the rows in
 * the order they were added, and CheckValues also sets the warning frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Meters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class MeterEntry : ContentView
    {
        private MeterFace model;

        /// <summary>
        /// Holds the same rows as ScalesStackLayout in the same order, so both are always cleared
        /// together.
        /// </summary>
        private readonly List<ScaleEntry> Scales = new List<ScaleEntry>();

        public MeterEntry()
        {
            this.InitializeComponent();
            this.BindingContextChanged += MeterEntry_BindingContextChanged;
        }

        private void MeterEntry_BindingContextChanged(object sender, EventArgs e)
        {
            // Any other context, null included, sets Model to null, which removes all rows.
            if (this.BindingContext is MeterFace)
            {
                Model = this.BindingContext as MeterFace;
            }
            else
            {
                Model = null;
            }
        }

        public MeterFace Model
        {
            get
            {
                return this.model;
            }
            set
            {
                // Setting the same instance again keeps the existing rows, so Render only adds
                // rows for new scales.
                if (!ReferenceEquals(this.model, value))
                {
                    this.ScalesStackLayout.Children.Clear();
                    Scales.Clear();
                }
                this.model = value;
                // Render runs even for the same instance, so a changed access level is picked up
                // again.
                this.Render();
            }
        }

        public void Render()
        {
            if (this.model != null)
            {
                foreach (var scale in this.model.Scales)
                {
                    // Scales are matched by reference against the bound MeterFace's scale objects,
                    // so re-rendering the same model adds no duplicate rows; a scale removed from
                    // the model keeps its row until another model is set.
                    if (!Scales.Any((item) => item.Model == scale))
                    {
                        var scale_entry = new ScaleEntry { BindingContext = scale };
                        Scales.Add(scale_entry);
                        scale_entry.HideNotification();
                        this.ScalesStackLayout.Children.Add(scale_entry);
                    }
                }

                if (this.model.SendValuesAccess == SendValueAccess.ALLOW)
                {
                    // With ALLOW, the rows are visible and the access block is hidden.
                    this.AccessBlock.IsVisible = false;
                    this.ScalesStackLayout.IsVisible = true;
                }
                else if (this.model.SendValuesAccess == SendValueAccess.ALLOW_WITH_NOTIFICATION)
                {
                    this.AccessBlock.IsVisible = true;
                    // In notification mode the rows start hidden, and the access button reveals
                    // them through Button_Clicked_1.
                    this.ScalesStackLayout.IsVisible = false;
                    accessButton.IsVisible = true;
                    accessMessage.Text = this.model.SendValueRestrictionReason;
                }
                else
                {
                    this.AccessBlock.IsVisible = true;
                    this.ScalesStackLayout.IsVisible = false;
                    // Only this branch hides the edit button; the notification branch shows it
                    // again.
                    accessButton.IsVisible = false;

                    accessMessage.Text = this.model.SendValueRestrictionReason;
                }
            }
            else
            {
                // Rows are cleared whenever a different model, including null, is assigned.
                this.ScalesStackLayout.Children.Clear();
                Scales.Clear();
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // The status is not used here; the call is made so that the warning frame is updated.
            this.CheckValues();
        }

        public bool HasValueChanged()
        {
            // Stops at the first row that reports a change, so with no rows the result is false.
            foreach (ScaleEntry entry in Scales)
            {
                if (entry.HasValueChanged())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validate scale entries values; returns the status of the first invalid one, or OK
        /// </summary>
        public MeterValueStatus CheckValues()
        {
            MeterValueStatus status = MeterValueStatus.OK;
            foreach (ScaleEntry entry in Scales)
            {
                // The first non-OK row decides the result and turns the warning frame on, and
                // later rows are not checked.
                if (entry.CheckValues() != MeterValueStatus.OK)
                {
                    status = entry.CheckValues();
                    FrameColoredBox.IsWarningFrameEnabled = true;
                    return status;
                }
            }
            // Reached only when every row is OK, or when there are no rows, which gives OK and
            // clears the warning.
            FrameColoredBox.IsWarningFrameEnabled = false;
            return status;
        }

        void Button_Clicked_1(object sender, EventArgs e)
        {
            // In notification mode each click shows or hides the rows. RESTRICT forces the blocked
            // state again, and ALLOW does nothing.
            if(model.SendValuesAccess == SendValueAccess.ALLOW_WITH_NOTIFICATION)
            {
                ScalesStackLayout.IsVisible = !ScalesStackLayout.IsVisible;
            }
            else if(model.SendValuesAccess == SendValueAccess.RESTRICT)
            {
                AccessBlock.IsVisible = true;
                ScalesStackLayout.IsVisible = false;
            }
        }
    }
}
