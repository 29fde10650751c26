/*
 * Seeds an in-memory Notification store with four fixed messages, created in the constructor and
 * appended to the inherited items list in declaration order. All four share one timestamp, so any
 * ordering by DateTime leaves them tied.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace
{
    public class MockNotificationsDataStore : BaseMockDataStore<Notification>
    {

        public MockNotificationsDataStore() {
            items = new List<Notification>();

            // This is the only unread entry. It and the third notification set IsUrgent, while the
            // second and fourth leave it at the Notification default. Its Text is the same
            // sentence concatenated three times.
            var pollNotification1 = new Notification
            {
                Header = "Приглашаем на праздник семьи в парк!",
                Text = "Вас ждет увлекательное развлечение, живая музыка и море позитива! " +
                "Вас ждет увлекательное развлечение, живая музыка и море позитива! " +
                "Вас ждет увлекательное развлечение, живая музыка и море позитива!",
                DateTime = new DateTime(2019, 2, 16, 12, 30, 0),
                IsRead = false,
                UnicodeIcon = "\uf004",
                Color = "#FD143E",
                IsUrgent = true
            };

            // UnicodeIcon holds a single escaped character and Color a #RRGGBB hex string, and
            // each notification pairs its own icon with its own color.
            var pollNotification2 = new Notification
            {
                Header = "Не забывайте вовремя оплачивать квитанции",
                Text = "Все больше людей предпочитают пользоваться новейшими технологиями и оплачивать налоги, госпошлины и обычные квитанции через Интернет. " +
                "Вариантов, как оплатить квитанцию онлайн по реквизитам, много. Назовем наиболее популярные способы и расскажем о возможных сложностях для плательщиков.",
                DateTime = new DateTime(2019, 2, 16, 12, 30, 0),
                IsRead = true,
                UnicodeIcon = "\uf118",
                Color = "#0bc095"
            };

            // This one is marked both read and urgent, so urgency here does not follow from read
            // state.
            var pollNotification3 = new Notification
            {
                Header = "Изменился график работы клиентского отдела",
                Text = "Перемены в графике работы клиентского отдела направлены на повышение качества обслуживания. " +
                "Тут учли пожелания жителей, которым проще задать актуальный вопрос специалистам удалённо, а не идти в офис.",
                DateTime = new DateTime(2019, 2, 16, 12, 30, 0),
                IsRead = true,
                UnicodeIcon = "\uf12a",
                Color = "#1771F1",
                IsUrgent = true
            };

            // The escaped quotes keep the inner quotation marks inside the C# string literal.
            var pollNotification4 = new Notification
            {
                Header = "Выставка кошек в честь дня города!",
                Text = "Встречайте! Впервые в г. Екатеринбург контактная выставка \"Федерация кошек\" из Санкт-Петербурга! " +
                "\"Академический\" Вы сможете зарядиться позитивом и получить незабываемые впечатления от общения с самыми милыми и пушистыми кошечками со всего света!",
                DateTime = new DateTime(2019, 2, 16, 12, 30, 0),
                IsRead = true,
                UnicodeIcon = "\uf1b0",
                Color = "#f6be34"
            };
            
            // Insertion order decides list order, so the unread urgent notification is first.
            items.Add(pollNotification1);           
            items.Add(pollNotification2);
            items.Add(pollNotification3);
            items.Add(pollNotification4);
        }
    }
}
