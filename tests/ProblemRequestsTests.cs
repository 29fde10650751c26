/*
 * Tests problem requests: creating one for a common-area fault, rating a finished one, the
 * required-field messages, and opening a request from a notification. The class builds on
 * AppealsAreaTest's seeded user with a photo. OpenForm and FillCommonPlace drive the new-request
 * form by its picker labels, and the tests check the outcome in Server.State.ProblemRequests.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    public class ProblemRequestsTests : AppealsAreaTest
    {
        /// <summary>
        /// The desired date, two days from today, in the dd.MM.yyyy form the picker lists: for
        /// 17.05.2030 it is 19.05.2030.
        /// </summary>
        static readonly string Day = DateTime.Today.AddDays(2).ToString("dd.MM.yyyy");

        void OpenForm(Phone phone)
        {
            TapItem(phone, "Заявки");
            // Element 2 on the request list opens the new-request form, as the next assertion
            // confirms.
            Do(phone, "tap 2");
            Assert.Contains("(NewProblemRequestPage)", Screen);
        }

        void FillCommonPlace(Phone phone, string porch, string floor, string hour)
        {
            Pick(phone, "Неисправность", "Нет освещения в подъезде");
            // A null argument leaves that picker unset, which the required-field test uses to
            // trigger each message in turn.
            if (porch != null) Pick(phone, "Подъезд", porch);
            if (floor != null) Pick(phone, "Этаж", floor);
            Pick(phone, "Дата", Day);
            if (hour != null) Pick(phone, "Время", hour);
            Type(phone, "Опишите выявленную неисправность", "Лампа перегорела");
        }

        [Fact]
        public void NewRequestWithPorchFloorHourAndPhotoIsListedAndOpens()
        {
            var phone = SeededUserWithPhoto(newUser: true);
            OpenForm(phone);
            FillCommonPlace(phone, "2", "5", "13:00");
            // The attach icon adds the seeded photo, which later shows as an uploaded image URL.
            Tap(phone, "icon:attach");
            Tap(phone, "Отправить заявку");
            Assert.Equal("Заявка успешно отправлена. Спасибо", Alert(phone));
            Assert.Contains("(ProblemRequestListPage)", Screen);
            TapItem(phone, "Лампа перегорела");
            Assert.Contains("(ProblemRequestViewPage2)", Screen);
            Assert.Contains("Новая", Screen);
            // Porch 2 and floor 5 are shown together as "2,  5".
            Assert.Contains("2,  5", Screen);
            Assert.Matches(@"image: http://127\.0\.0\.1:\d+/files/upload/\d+/upload\.jpg", Screen);
            var pr = Server.State.ProblemRequests.Single(p => p.Comment == "Лампа перегорела");
            // 13:00 on the picked day is stored as the desired time, and the request is tied to
            // realty 9392.
            Assert.Equal(DateTime.Today.AddDays(2).AddHours(13), pr.Desired);
            Assert.Equal("9392", pr.RealtyId);
        }

        [Fact]
        public void RequestTheServerMarksDoneIsRatedOnceAndNoLongerAwaitsRating()
        {
            var phone = SeededUserWithPhoto();
            TapItem(phone, "Заявки");
            TapItem(phone, "Не горит лампа на 5 этаже");
            // The request is not finished yet, so it has no rating switch.
            Assert.DoesNotContain("switch:", Screen);
            Do(phone, "back");
            // Request 7002 is marked done on the server. Two back steps reach home, so reopening
            // the list shows it as Выполнена and awaiting rating.
            Server.State.SetProblemRequestStatus("7002", "DONE");
            Do(phone, "back");
            TapItem(phone, "Заявки");
            Assert.Matches(@"Не горит лампа на 5 этаже\n\s*Выполнена\n.*\n\s*Ожидается оценка", Screen);
            TapItem(phone, "Не горит лампа на 5 этаже");
            Do(phone, "toggle " + Number(Screen, "switch:"));
            var stars = Regex.Matches(Screen, @"\[(\d+)\] image: \(icon:star\)");
            Assert.Equal(5, stars.Count);
            // stars[3] is the fourth star, so the stored rating is 4.
            Do(phone, "tap " + stars[3].Groups[1].Value);
            Type(phone, "editor \"\"", "Быстро");
            Tap(phone, "button: Ок");
            Assert.Equal("Благодарим вас за оценку!", Alert(phone));
            var pr = Server.State.ProblemRequests.Single(p => p.Id == "7002");
            Assert.Equal((4, "Быстро", "CONFIRMED"), (pr.Rating, pr.RatingComment, pr.Confirmed));
            Do(phone, "back");
            // Once rated, the request must no longer be flagged as awaiting rating.
            Assert.DoesNotMatch(@"Не горит лампа на 5 этаже\n\s*Выполнена\n.*\n\s*Ожидается оценка", Screen);
        }

        [Fact]
        public void EmptyRequiredFieldsAreRefusedWithTheAppsMessages()
        {
            var phone = SeededUserWithPhoto();
            OpenForm(phone);
            Tap(phone, "Отправить заявку");
            Assert.Contains("Пожалуйста, заполните поле", Screen);
            // An empty description is reported beside the field, not in an alert.
            Assert.DoesNotContain("-- alert", Screen);
            Type(phone, "Опишите выявленную неисправность", "Лампа перегорела");
            Tap(phone, "Отправить заявку");
            Assert.Equal("Пожалуйста, выберите тип неисправности", Alert(phone));
            // The null hour leads to the desired-time message.
            FillCommonPlace(phone, "1", "3", null);
            Tap(phone, "Отправить заявку");
            Assert.Equal("Проверьте, введите желаемое время", Alert(phone));
            // Leaving and reopening the form starts a fresh one with porch and floor unset.
            Do(phone, "back");
            Do(phone, "tap 2");
            FillCommonPlace(phone, null, null, "09:00");
            Tap(phone, "Отправить заявку");
            Assert.Equal("Пожалуйста, выберите тип подъезд", Alert(phone));
            Assert.Contains("(NewProblemRequestPage)", Screen);
            // No refused attempt added a request, so the count stays at the two the server started
            // with.
            Assert.Equal(2, Server.State.ProblemRequests.Count);
        }

        [Fact]
        public void TheDoneNotificationOpensTheRequestByItsRoute()
        {
            var phone = SeededUserWithPhoto();
            Do(phone, "tab 2");
            TapItem(phone, "Заявка выполнена");
            Tap(phone, "Перейти к заявке");
            Assert.Contains("(ProblemRequestViewPage)", Screen);
            Assert.Contains("Капает с потолка в ванной", Screen);
            // Opened through the notification's route, the request view is ProblemRequestViewPage,
            // with its rating switch off.
            Assert.Contains("switch: off", Screen);
        }
    }
}
