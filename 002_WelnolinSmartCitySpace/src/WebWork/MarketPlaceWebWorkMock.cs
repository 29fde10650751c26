/*
 * Supplies the marketplace screens with fixed in-memory data through IMarketPlaceWebWork: eleven
 * service categories, the services of each category keyed by the category Id string, two sample
 * user orders, and a search that builds five results from the query text. Every call builds new
 * lists and objects, so a caller may change what it gets back without affecting later calls. Each
 * category's ServiceCount equals the number of services GetMarketplaceServices returns for that
 * Id, so the two must be edited together. Only PostUserOrder reaches the network, through request
 * helpers inherited from WebWorkBase.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.WebWork
{
    /// <summary>
    /// Inherits WebWorkBase only for PostUserOrder. The read methods are marked async but contain
    /// no await, so they run to completion on the caller's thread and return an already-completed
    /// task.
    /// </summary>
    public class MarketPlaceWebWorkMock : WebWorkBase, IMarketPlaceWebWork
    {
        /// <summary>
        /// Builds the eleven categories in Id order, then gives them display colors from a fixed
        /// palette. Category Ids are strings ("1" to "11") and are the exact keys
        /// GetMarketplaceServices compares against.
        /// </summary>
        public async Task<List<MarketplaceServiceCategory>> GetMarketplaceServiceCategories(string account) {
            List<MarketplaceServiceCategory> serviceCategories = new List<MarketplaceServiceCategory>();

            // Color is left empty here and filled in by the palette loop below, so a value set in
            // any initializer would be overwritten. Icon holds a short hex-like code string that
            // is passed through unchanged.
            MarketplaceServiceCategory category1 =
                new MarketplaceServiceCategory() {
                    Id = "1",
                    Title = "Сантехника",
                    ImageUrl = "https://masterchita75.ru/images/pics/ustanovka-santekhniki.jpg",
                    ServiceCount = 6,
                    Color = "",
                    Icon = "e005"
                };
            MarketplaceServiceCategory category2 =
                new MarketplaceServiceCategory() {
                    Id = "2",
                    Title = "Электрика",
                    ImageUrl = "https://пкэнерголидер.рф/wp-content/uploads/2020/05/Taahh-t-Uygulama-1254x696.jpg",
                    ServiceCount = 4,
                    Color = "",
                    Icon = "f1e6"
                };
            // Categories 3 through 11 all use the same ImageUrl; only categories 1 and 2 have
            // their own image.
            MarketplaceServiceCategory category3 =
                new MarketplaceServiceCategory() {
                    Id = "3",
                    Title = "Ремонт квартир",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 3,
                    Color = "",
                    Icon = "f5aa"
                };
            MarketplaceServiceCategory category4 =
                new MarketplaceServiceCategory() {
                    Id = "4",
                    Title = "Ремонт компьютеров",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 3,
                    Color = "",
                    Icon = "f109"
                };
            MarketplaceServiceCategory category5 =
                new MarketplaceServiceCategory() {
                    Id = "5",
                    Title = "Домашние животные",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 3,
                    Color = "",
                    Icon = "f1b0"
                };
            MarketplaceServiceCategory category6 =
                new MarketplaceServiceCategory() {
                    Id = "6",
                    Title = "Кондиционирование",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 2,
                    Color = "",
                    Icon = "f863"
                };
            MarketplaceServiceCategory category7 =
                new MarketplaceServiceCategory() {
                    Id = "7",
                    Title = "Клининг",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 4,
                    Color = "",
                    Icon = "f51a"
                };
            MarketplaceServiceCategory category8 =
                new MarketplaceServiceCategory() {
                    Id = "8",
                    Title = "Детские услуги",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 2,
                    Color = "",
                    Icon = "f1ae"
                };
            MarketplaceServiceCategory category9 =
                new MarketplaceServiceCategory() {
                    Id = "9",
                    Title = "Ремонт одежды и обуви",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 2,
                    Color = "",
                    Icon = "f553"
                };
            MarketplaceServiceCategory category10 =
                new MarketplaceServiceCategory() {
                    Id = "10",
                    Title = "Прокат спортинвентаря",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 3,
                    Color = "",
                    Icon = "f206"
                };
            MarketplaceServiceCategory category11 =
                new MarketplaceServiceCategory() {
                    Id = "11",
                    Title = "Перевозка",
                    ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcSR4ppyehcPBfR5bS2k48UO6aPVF8xyXz3xwg&usqp=CAU",
                    ServiceCount = 3,
                    Color = "",
                    Icon = "f0d1"
                };

            // The list order set by these Add calls is the order callers receive, and it also
            // decides which palette color each category gets.
            serviceCategories.Add(category1);
            serviceCategories.Add(category2);
            serviceCategories.Add(category3);
            serviceCategories.Add(category4);
            serviceCategories.Add(category5);
            serviceCategories.Add(category6);
            serviceCategories.Add(category7);
            serviceCategories.Add(category8);
            serviceCategories.Add(category9);
            serviceCategories.Add(category10);
            serviceCategories.Add(category11);
            // Five-color palette that is reused cyclically across the categories, so colors repeat
            // once there are more than five categories.
            List<string> c = new List<string>() {"#0A82A9", "#E9AD01", "#00A539", "#D54E69", "#4A4D51"};
            for (int i = 0; i < serviceCategories.Count; i++) {
                // The modulo wraps the index around the palette. For example, i = 5 gives 5 % 5 =
                // 0 and i = 10 gives 0 again, so categories 1, 6 and 11 all get "#0A82A9", while
                // category 2 (i = 1) gets "#E9AD01".
                int index = i % c.Count;
                serviceCategories[i].Color = c[index];
            }
            return serviceCategories;
        }

        /// <summary>
        /// Picks a fixed service list by exact string match on categoryID, then generates an HTML
        /// description for each service from its title and price. An Id outside "1" to "11",
        /// including null, matches no branch and yields an empty list rather than null.
        /// </summary>
        public async Task<List<MarketplaceService>> GetMarketplaceServices(string categoryID, string account) {
            List<MarketplaceService> services = new List<MarketplaceService>();
            
            // The comparison is ordinal and exact, so a value such as " 1" or "01" does not match
            // this branch.
            if (categoryID == "1") {
                // Service Ids restart at 1 in every category, so an Id is unique only together
                // with its category. HtmlDescription starts empty and is overwritten by the loop
                // after the branches.
                MarketplaceService service1 =
                    new MarketplaceService() {
                        Id = 1,
                        Title = "Установка радиатора",
                        ImageUrl = "https://техкомфорт.рф/wp-content/uploads/2020/05/15-1024x768.jpg",
                        Price = 500,
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };
                // PriceAsString is written by hand rather than derived from Price, so the two must
                // be changed together to stay consistent.
                MarketplaceService service2 =
                    new MarketplaceService() {
                        Id = 2,
                        Title = "Монтаж смесителя",
                        ImageUrl = "https://san-kras.ru/images/sliders/pages/page(29)/1%20Montazh%20smesitelya,%20podklyuchenie%20k%20tochkam%20vodosnabzheniya.jpg",
                        Price = 1500,
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService() {
                        Id = 3,
                        Title = "Монтаж раковины",
                        ImageUrl = "https://santehnik05.ru/wp-content/uploads/2016/08/3.jpg",
                        Price = 2500,
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service4 =
                    new MarketplaceService() {
                        Id = 4,
                        Title = "Монтаж унитаза",
                        ImageUrl = "https://santex96.ru/upload/resize_cache/iblock/29a/800_340_2/29a118f21d6bce805edb97706e588413.jpg",
                        Price = 2500,
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service5 =
                    new MarketplaceService() {
                        Id = 5,
                        Title = "Подключение техники",
                        ImageUrl = "https://cosmo-frost.ru/wp-content/uploads/2017/11/1-17.jpg",
                        Price = 1500,
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service6 =
                    new MarketplaceService() {
                        Id = 6,
                        Title = "Установка счетчика",
                        ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcTB7ABhbjCK5T2xlxxrGy6hQGsr64bfQmwe0A&usqp=CAU",
                        Price = 500,
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
                services.Add(service4);
                services.Add(service5);
                services.Add(service6);
            }
            else if (categoryID == "2") {
                // Field order in this and later categories differs from category 1, but the object
                // initializer sets the same properties either way.
                MarketplaceService service1 =
                    new MarketplaceService() {
                        Id = 1,
                        Title = "Установка люстры",
                        Price = 2300,
                        ImageUrl = "https://servicemaster74.ru/img/lustra.jpg",
                        PriceAsString = "2300 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService() {
                        Id = 2,
                        Title = "Установка розетки/выключателя",
                        Price = 1500,
                        ImageUrl = "https://красмастер.рф/wp-content/uploads/2018/04/ustanovka-rozetok.jpgg",
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService() {
                        Id = 3,
                        Title = "Подключение техники",
                        Price = 2500,
                        ImageUrl = "https://domikelectrica.ru/wp-content/uploads/2018/05/7.jpg",
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service4 =
                    new MarketplaceService() {
                        Id = 4,
                        Title = "Монтаж автомата",
                        Price = 1500,
                        ImageUrl = "https://bytrem.ru/wp-content/uploads/2018/02/Ustanovka-avtomatov-UZO.png",
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
                services.Add(service4);
            }
            else if (categoryID == "3") {
                // All three services in this category share the same price.
                MarketplaceService service1 =
                    new MarketplaceService() {
                        Id = 1,
                        Title = "Ремонт под ключ",
                        Price = 65000,
                        ImageUrl = "https://remont-f.ru/upload/iblock/f78/remont-3-komnatnoy-kvartiry-144-kv-m-20-3678.jpg",
                        PriceAsString = "65000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService() {
                        Id = 2,
                        Title = "Ремонт ванной комнаты/санузла",
                        Price = 65000,
                        ImageUrl = "https://sk-blagodat.ru/images/vanna_bianki511.jpg",
                        PriceAsString = "65000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService() {
                        Id = 3,
                        Title = "Ремонт комнаты",
                        Price = 65000,
                        ImageUrl = "https://remengstroy.ru/wp-content/uploads/2020/03/%D0%9A%D0%BE%D1%81%D0%BC%D0%B5%D1%82%D0%B8%D1%87%D0%B5%D1%81%D0%BA%D0%B8%D0%B9-%D1%80%D0%B5%D0%BC%D0%BE%D0%BD%D1%82-%D0%BA%D0%B2%D0%B0%D1%80%D1%82%D0%B8%D1%80%D1%8B-%D0%BC%D0%BE%D1%81%D0%BA%D0%B2%D0%B0.jpg",
                        PriceAsString = "65000 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);

            }
            else if (categoryID == "4") {
                MarketplaceService service1 =
                    new MarketplaceService() {
                        Id = 1,
                        Title = "Ремонт ПК/ноутбука",
                        Price = 3000,
                        ImageUrl = "https://lh3.googleusercontent.com/proxy/OKPubU5c8h1Q9uOda1PgUlcIu87kUrWMbeHiuUXxH4vVt05gestoNqycltpww5YsDVOKA5jMXkL8dCnBsQ2TKMmf-toVA8tHst1-Ygwxu1KYnUo2B4ZtvOU6bYHyOYxCKNF7",
                        PriceAsString = "3000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService() {
                        Id = 2,
                        Title = "Настройка ПК/ноутбука",
                        Price = 2000,
                        ImageUrl = "https://newstyle21computers.ru/assets/template/images/img-resources/service/kompmast/kompmaster1.jpg",
                        PriceAsString = "2000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService() {
                        Id = 3,
                        Title = "Настройка сетевого роутера",
                        Price = 1500,
                        ImageUrl = "https://newstyle21computers.ru/assets/template/images/img-resources/service/nastroyrout/nastrout2.jpg",
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
            }
            else if (categoryID == "5")
            {
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Выгул собак",
                        Price = 500,
                        ImageUrl = "https://csrjournal.com/wp-content/uploads/2020/11/Screenshot_10-1.png",
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Передержка",
                        Price = 1500,
                        ImageUrl = "https://forum-msk.info/attachments/perederzhka-sobak-jpg.27480/",
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService()
                    {
                        Id = 3,
                        Title = "Груминг",
                        Price = 7000,
                        ImageUrl = "https://st.biglion.ru/c/w/672/h/378/cfs15/deal_offer/33/07/3307c0f6f3222cf1a71a238c64b826ac.jpg",
                        PriceAsString = "7000 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
            }
            else if (categoryID == "6")
            {
                // Both services in this category use the same image and differ only in title and
                // price.
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Установка кондиционера",
                        Price = 5000,
                        ImageUrl = "https://images.ru.prom.st/398496244_ustanovka-konditsionerov-v.jpg",
                        PriceAsString = "5000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Обслуживание кондиционера",
                        Price = 2000,
                        ImageUrl = "https://images.ru.prom.st/398496244_ustanovka-konditsionerov-v.jpg",
                        PriceAsString = "2000 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
            }
            else if (categoryID == "7")
            {
                // The four services here match the ServiceCount of 4 declared for category 7.
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Поддерживающая уборка",
                        Price = 1500,
                        ImageUrl = "https://eko-klining.ru/wp-content/uploads/2017/10/eko-srochprim_rabot3-770x560.jpg",
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Генеральная уборка",
                        Price = 3500,
                        ImageUrl = "https://4istoria.ru/wp-content/uploads/2020/01/retouch-20-1024x683.jpg",
                        PriceAsString = "3500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService()
                    {
                        Id = 3,
                        Title = "Уборка после ремонта",
                        Price = 8000,
                        ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcQIajlIw-z4Vq4CIxbM5DLoFSAiD23IZ0VL2g&usqp=CAU",
                        PriceAsString = "8000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service4 =
                    new MarketplaceService()
                    {
                        Id = 4,
                        Title = "Мойка наружного остекления",
                        Price = 6000,
                        ImageUrl = "https://sph-cl.ru/upload/medialibrary/fd8/fd82d1ac2b23ff7c8ff699f0ae239aae.jpg",
                        PriceAsString = "6000 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
                services.Add(service4);
            }
            else if (categoryID == "8")
            {
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Услуги няни",
                        Price = 2000,
                        ImageUrl = "https://dszn.ru/uploads/cache/news/c327e790-1581410575.jpeg/55e6de80526722e67710d3403054788b",
                        PriceAsString = "2000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Репетитор",
                        Price = 2500,
                        ImageUrl = "https://www.dompick.ru/blog/wp-content/uploads/2014/10/%D0%9D%D1%8F%D0%BD%D1%8F-%D0%B8%D0%B7-%D0%98%D1%81%D0%BF%D0%B0%D0%BD%D0%B8%D0%B8.jpg",
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
            }
            else if (categoryID == "9")
            {
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Ремонт одежды",
                        Price = 1000,
                        ImageUrl = "https://msk.atelie.firmika.ru/data/texts_img/2329/2d645e91181b54698c1f9737ace69eff.jpg",
                        PriceAsString = "1000 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Ремонт обуви",
                        Price = 1000,
                        ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcRAcoifcSCVMIg6GtMWjzpKTIKnJFf33YW3gw&usqp=CAU",
                        PriceAsString = "1000 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
            }
            else if (categoryID == "10")
            {
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Велосипед",
                        Price = 500,
                        ImageUrl = "https://www.interfax.ru/ftproot/textphotos/2015/04/28/bike700.jpg",
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Самокат",
                        Price = 500,
                        ImageUrl = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcStBcrxxfxFoAvAT0yBRG7hz0ewoiDmp4-VFQ&usqp=CAU",
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService()
                    {
                        Id = 3,
                        Title = "Сноуборд/лыжи",
                        Price = 500,
                        ImageUrl = "https://static.tildacdn.com/tild6431-6433-4639-b033-653966383064/_____6.jpg",
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
            }
            else if (categoryID == "11")
            {
                // The three moving services have identical price and image and differ only in
                // their titles.
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Переезд из 1-к квартиры",
                        Price = 6500,
                        ImageUrl = "https://www.mordovmedia.ru/media/articles/2687/454fc725a98ea4379503b319eb09923e.jpg",
                        PriceAsString = "6500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Переезд из 2-к квартиры",
                        Price = 6500,
                        ImageUrl = "https://www.mordovmedia.ru/media/articles/2687/454fc725a98ea4379503b319eb09923e.jpg",
                        PriceAsString = "6500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService()
                    {
                        Id = 3,
                        Title = "Переезд из 3-к квартиры",
                        Price = 6500,
                        ImageUrl = "https://www.mordovmedia.ru/media/articles/2687/454fc725a98ea4379503b319eb09923e.jpg",
                        PriceAsString = "6500 ₽",
                        HtmlDescription = ""
                    };

                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
            }

            // Runs after whichever branch was taken and fills in the description for every service
            // in the list; for an unknown category the list is empty and the loop does nothing.
            for(int i = 0; i < services.Count; i++)
            {
                // Composite-format template: {0} appears several times and is replaced by the
                // title each time, and {1} is replaced by the price inside the strong tag. The
                // literal \r\n separators are kept in the resulting HTML.
                string html = "<h2>Заказать {0}</h2>\r\n<p>Цена на {0} составляет <strong>{1} рублей</strong>.</p>\r\n<p>При заказе услуги {0}, Вы платите только за произведенную работу (<strong>вызов специалиста производится бесплатно</strong>)</p>\r\n<h2>Описание услуги</h2>\r\n<p>Преимущества заказа услуги у нас:</p>\r\n<ul>\r\n<li>Преимущество 1, текстовое описание</li>\r\n<li>Преимущество 2, текстовое описание</li>\r\n<li>Преимущество 3, текстовое описание</li>\r\n</ul>";

                // For example, a service titled "Велосипед" with Price 500 gets "<h2>Заказать
                // Велосипед</h2>" and "<strong>500 рублей</strong>". Price is formatted with the
                // current culture, so non-integer or large values can be shown differently on
                // different devices.
                services[i].HtmlDescription = string.Format(html, services[i].Title, services[i].Price);
            }

            // Never null; callers can test for Count == 0 to detect an unknown category.
            return services;
        }

        /// <summary>
        /// Returns two fixed sample orders belonging to the same UserIdentity, one with status
        /// token "NEW" and one with "DONE". Timestamps and preferred slots are preformatted
        /// strings, not DateTime values.
        /// </summary>
        public async 
        Task<List<MarketplaceUserOrder>> GetMarketplaceUserOrders(string account) {
            List<MarketplaceUserOrder> orders = new List<MarketplaceUserOrder>();
            // Only this order sets PreferredTime and PreferredDate.
            MarketplaceUserOrder order1 =
                new MarketplaceUserOrder() {
                    Id = 1,
                    Price = 500,
                    UserIdentity = "63415514",
                    Phone = "+79000000000",
                    ServiceTitle = "Замена смесителя",
                    Comment = "прошу произвести замену на Hansgrohe Fa-4t15-XL ",
                    OrderCreatedDateTime = "21.07.2021 14:57",
                    PreferredTime = "12:00",
                    PreferredDate = "31.07.2021",
                    StatusToken = "NEW"
                };

            // PreferredTime and PreferredDate are not set here, so they keep the model's default
            // values; consumers of this order must tolerate them being unset.
            MarketplaceUserOrder order2 =
                new MarketplaceUserOrder() {
                    Id = 2,
                    Price = 500,
                    UserIdentity = "63415514",
                    Phone = "+79000000000",
                    ServiceTitle = "Подключение стиральной машины",
                    Comment = "сделал заказ, но машинку еще не привезли",
                    OrderCreatedDateTime = "23.07.2021 12:57",
                    StatusToken = "DONE"
                };

            // Orders are returned in Id order, with the NEW order first.
            orders.Add(order1);
            orders.Add(order2);

            return orders;
        }

        /// <summary>
        /// The one method in this class that sends a real request: it serializes the order to JSON
        /// and posts it through the base class's request pipeline, returning whatever WebWorkResult
        /// that pipeline produces.
        /// </summary>
        public async 
        Task<WebWorkResult> PostUserOrder(MarketplaceUserOrder order) {
            // The request is built inside the lambda, so serialization runs when
            // ExecutePostRequestAsync invokes the builder rather than at the call site.
            return await ExecutePostRequestAsync(() => {

                // Serialize and JsonContentType come from WebWorkBase, so the body format and
                // media type follow the base class's settings. The body is encoded as UTF-8.
                var content = new StringContent(Serialize(order), Encoding.UTF8, JsonContentType);

                // The path is relative; CreatePostRequest is given the content and null as its
                // third argument.
                return CreatePostRequest("/rest/marketplace/postUserOrder", content, null);
            });
        }

        /// <summary>
        /// Simulates a search without filtering: a non-blank query yields five services whose
        /// titles are fixed prefixes followed by the query text. Prices and images are copied from
        /// the first five services of category 1.
        /// </summary>
        public async 
        Task<List<MarketplaceService>> SearchMarketplaceServices(string searchString, string account) {
            List<MarketplaceService> services = new List<MarketplaceService>();
            // Null, empty or whitespace-only input returns an empty list, so a cleared search box
            // shows no results.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                // The query is appended as typed, including any leading or trailing spaces. For
                // example, "кран" gives the title "Установка кран".
                MarketplaceService service1 =
                    new MarketplaceService()
                    {
                        Id = 1,
                        Title = "Установка " + searchString,
                        ImageUrl = "https://техкомфорт.рф/wp-content/uploads/2020/05/15-1024x768.jpg",
                        Price = 500,
                        PriceAsString = "500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service2 =
                    new MarketplaceService()
                    {
                        Id = 2,
                        Title = "Монтаж " + searchString,
                        ImageUrl = "https://san-kras.ru/images/sliders/pages/page(29)/1%20Montazh%20smesitelya,%20podklyuchenie%20k%20tochkam%20vodosnabzheniya.jpg",
                        Price = 1500,
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service3 =
                    new MarketplaceService()
                    {
                        Id = 3,
                        Title = "Замена " + searchString,
                        ImageUrl = "https://santehnik05.ru/wp-content/uploads/2016/08/3.jpg",
                        Price = 2500,
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service4 =
                    new MarketplaceService()
                    {
                        Id = 4,
                        Title = "Демонтаж " + searchString,
                        ImageUrl = "https://santex96.ru/upload/resize_cache/iblock/29a/800_340_2/29a118f21d6bce805edb97706e588413.jpg",
                        Price = 2500,
                        PriceAsString = "2500 ₽",
                        HtmlDescription = ""
                    };
                MarketplaceService service5 =
                    new MarketplaceService()
                    {
                        Id = 5,
                        Title = "Подключение " + searchString,
                        ImageUrl = "https://cosmo-frost.ru/wp-content/uploads/2017/11/1-17.jpg",
                        Price = 1500,
                        PriceAsString = "1500 ₽",
                        HtmlDescription = ""
                    };

                // Results always come back in this order, with Ids 1 to 5.
                services.Add(service1);
                services.Add(service2);
                services.Add(service3);
                services.Add(service4);
                services.Add(service5);
            }
            // Unlike GetMarketplaceServices, these results keep an empty HtmlDescription because
            // no description template is applied to them.
            return services;
        }
    }
}
