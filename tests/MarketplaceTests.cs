/*
 * Walks the marketplace on a simulated phone: browsing a category, searching the catalogue,
 * ordering a service and reading the order back from the history. Each test starts from
 * NewUserWith a flat and an account, opens the catalogue from the home menu and moves by element
 * labels. The refused-order test also reads Server.State to confirm that nothing reached the
 * server.
 */
using Welnolin.Tests.Harness;
using Xunit;

namespace Welnolin.Tests
{
    /// <summary>Marketplace: categories and their services, search, ordering a service, the orders tab.</summary>
    public class MarketplaceTests : AppTest
    {
        [Fact]
        public void OrderAServiceOfACategoryForADateAndTimeAndSeeItInTheOrders()
        {
            // Flat 115 with account 10000004 gives the user an account that the last test uses to
            // filter the stored orders.
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Услуги и сервисы");
            Assert.Contains("Каталог услуг", Screen);
            TapItem(phone, "Сантехника");
            Assert.Contains("== Сантехника (MarketplaceCategoryViewPage)", Screen);
            // The category view lists only its own services, so the electrical service must not
            // appear under plumbing.
            Assert.DoesNotContain("Установка розетки", Screen);
            TapItem(phone, "Замена смесителя");
            Tap(phone, "button: Заказать");
            // The first switch enables the date picker. A second switch, found below the
            // desired-time label, reveals the time picker, which is also set by its number.
            Do(phone, "toggle " + Number(Screen, "switch"));
            Do(phone, "date " + Number(Screen, "date:") + " 2030-05-17");
            Do(phone, "toggle " + Item(Screen, "Желаемое время", "switch"));
            Do(phone, "date " + Number(Screen, "time:") + " 14:30");
            Type(phone, "Укажите ваши пожелания", "Позвоните заранее");
            Tap(phone, "button: Заказать");
            Assert.Contains("Заявка успешно отправлена", Screen);
            // After the alert closes, two back steps return to the catalogue, where the order
            // history is reached.
            Do(phone, "answer Закрыть", "back", "back");
            Tap(phone, "История заказов");
            Assert.Matches(@"Замена смесителя\s+Новый", Screen);
            TapItem(phone, "Замена смесителя");
            Assert.Contains("== Замена смесителя (MarketplaceUserOrderDetailPage)", Screen);
            // The date and time entered as 2030-05-17 and 14:30 must come back formatted as
            // 17.05.2030 14:30.
            Assert.Contains("Назначенное время выполнения заявки\n17.05.2030 14:30", Screen);
            Assert.Contains("Позвоните заранее", Screen);
        }

        [Fact]
        public void SearchRunsOnceTheUserStoppedTypingThreeLetters()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Услуги и сервисы");
            // Two letters must not start a search, so the catalogue stays as it was. The third
            // letter filters the list down to matching services and hides the categories.
            Type(phone, "Поиск по услугам", "ок");
            Assert.DoesNotContain("Мытьё окон", Screen);
            Type(phone, "Поиск по услугам", "око");
            Assert.Contains("Мытьё окон", Screen);
            Assert.DoesNotContain("Сантехника", Screen);
            TapItem(phone, "Мытьё окон");
            Assert.Contains("== Мытьё окон (MarketplaceServiceViewPage)", Screen);
            Assert.Contains("Стоимость рассчитывается на месте", Screen);
        }

        [Fact]
        public void OrderWithoutAPhoneIsRefusedWithTheAppsMessage()
        {
            var phone = NewUserWith("115", "10000004");
            TapItem(phone, "Услуги и сервисы");
            TapItem(phone, "Электрика");
            TapItem(phone, "Установка розетки");
            Tap(phone, "Заказать");
            // No text follows the entry number, so the phone field is left empty and the order is
            // refused.
            Do(phone, "type " + Item(Screen, "Номер телефона", "entry"));
            Tap(phone, "button: Заказать");
            Assert.Contains("Пожалуйста, введите контактный номер телефона", Screen);
            Do(phone, "answer Закрыть");
            Assert.Contains("(MarketplaceUserOrderPage)", Screen);
            // Orders is read under State.Sync to check that no order for this account reached the
            // server.
            lock (Server.State.Sync) Assert.DoesNotContain(Server.State.Orders, o => o.Account == "10000004");
        }
    }
}
