/*
 * Builds one child view per item of a bound collection by instantiating ItemDataTemplate and
 * binding each item to its view. Assigning ItemsSource clears and rebuilds the children, then
 * raises ItemsSourceChanged. The template is read only during a rebuild, so it must be set before
 * items arrive; changing it later does not redraw.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
	public class BindableStackLayout : StackLayout
	{
		public BindableStackLayout()
		{
		}
		/// <summary>
		/// The callback runs only when a different value is assigned, so adding to or removing from
		/// the same collection does not rebuild.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
			nameof(ItemsSource),
			typeof(IEnumerable),
			typeof(BindableStackLayout),
			null,
			BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
			{
				((BindableStackLayout)bindable).PopulateItems();

				// Raised after rebuilding, so handlers already see the new children.
				if (((BindableStackLayout)bindable).ItemsSourceChanged != null)
				{
					((BindableStackLayout)bindable).ItemsSourceChanged(bindable, EventArgs.Empty);
				}
			}
		);

		public delegate void ItemsSourceChangedHandler(object sender, EventArgs e);

		public event ItemsSourceChangedHandler ItemsSourceChanged;

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public static readonly BindableProperty ItemDataTemplateProperty = BindableProperty.Create(
			nameof(ItemDataTemplate),
			typeof(DataTemplate),
			typeof(BindableStackLayout),
			null,
			BindingMode.TwoWay
		);

		public DataTemplate ItemDataTemplate
		{
			get { return (DataTemplate)GetValue(ItemDataTemplateProperty); }
			set { SetValue(ItemDataTemplateProperty, value); }
		}

		void PopulateItems()
		{
			// A null source leaves the previously built children in place.
			if (ItemsSource == null)
				return;

			Children.Clear();

			foreach (var item in ItemsSource)
			{
				// ItemDataTemplate must be set and yield a View; otherwise this or the next line
				// throws.
				var view = ItemDataTemplate.CreateContent() as View;
				view.BindingContext = item;
				Children.Add(view);
			}
		}
	}
}
