/*
 * Picks a cell template for each chat message: items that are not AppealMessage get no template,
 * and the rest get an incoming or outgoing cell by direction.
 */
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    class MyDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are built once in the constructor and reused for every item.
        /// </summary>
        private readonly DataTemplate incomingDataTemplate;
        private readonly DataTemplate outgoingDataTemplate;
        public MyDataTemplateSelector()
        {
            incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
            outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageItem = item as AppealMessage;
            if (messageItem == null)
                return null;

            return !messageItem.IsOutgoingMessage ? this.incomingDataTemplate : this.outgoingDataTemplate;
        }
    }
}
