/*
 * A news item as received, plus TitleEllipsized, which calls the Ellipsis extension on Title with
 * a limit of 60 each time it is read.
 */
using System;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class NewsDto
    {
        public string Title { get; set; }
        public string PreviewText { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
        public string ImageUrl { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }

        public string TitleEllipsized => Title.Ellipsis(60);
    }
}
