/*
 * Seeds an in-memory store of three fixed Account records for billing data. All three are built in
 * the constructor and appended to the items list from BaseMockDataStore<Account>. The accounts
 * share one QR code URL and differ in account number, id, outstanding amount and title.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace
{
    public class MockBillsDataStore : BaseMockDataStore<Account>
    {

        /// <summary>
        /// Assigning a new list first means each instance holds exactly these three accounts
        /// instead of appending to an existing list. The first account's six monthly bill entries
        /// are listed newest first. Its two payments are stamped with DateTime.Now, so their times
        /// change with each construction.
        /// </summary>
        public MockBillsDataStore() {
            items = new List<Account>();

            //Billing

            var account1 = new Account
            {
                AccountNumber = "11223344",
                QRCodeUrl = "http://qrcoder.ru/code/?%DD%F2%EE+QR+%E4%EB%FF+%F2%E5%F1%F2%E8%F0%EE%E2%E0%ED%E8%FF&10&0",
                Id = "1231234",
                Amount = 256132.62,
                Title = "Жилищно-коммунальные услуги",
                BillHistories = new ObservableCollection<BillHistory>()
                                {
                                    new BillHistory(){ Id="1", Amount=2341.2, DateTime=new DateTime(2019, 6, 1), BillFileUrl="https://google.com"},
                                    new BillHistory(){ Id="2", Amount=72346, DateTime=new DateTime(2019, 5, 1), BillFileUrl="https://google.com"},
                                    new BillHistory(){ Id="3", Amount=9323.45, DateTime=new DateTime(2019, 4, 1), BillFileUrl="https://google.com"},
                                    new BillHistory(){ Id="4", Amount=6163.555555555, DateTime=new DateTime(2019, 3, 1), BillFileUrl="https://google.com"},
                                    new BillHistory(){ Id="5", Amount=8425, DateTime=new DateTime(2019, 2, 1), BillFileUrl="https://google.com"},
                                    new BillHistory(){ Id="6", Amount=6234, DateTime=new DateTime(2019, 1, 1), BillFileUrl="https://google.com"}
                                },
                PaymentHistories = new ObservableCollection<PaymentHistory>()
                                {
                                    new PaymentHistory() { Id="1", Amount=6454, DateTime = DateTime.Now, IsConfirmed=true },
                                    new PaymentHistory() { Id="2", Amount=6122.3434, DateTime = DateTime.Now, IsConfirmed=false }
                                }

            };

            // Only the first account fills BillHistories and PaymentHistories. This one and the
            // third leave both at the Account type's defaults, so code reading them must cope with
            // whatever those defaults are.
            var account2 = new Account
            {
                AccountNumber = "56724572457",
                QRCodeUrl = "http://qrcoder.ru/code/?%DD%F2%EE+QR+%E4%EB%FF+%F2%E5%F1%F2%E8%F0%EE%E2%E0%ED%E8%FF&10&0",
                Id = "15123123",
                Amount = 16132.62,
                Title = "Капитальный ремонт"
            };

            var account3 = new Account
            {
                AccountNumber = "23462344",
                QRCodeUrl = "http://qrcoder.ru/code/?%DD%F2%EE+QR+%E4%EB%FF+%F2%E5%F1%F2%E8%F0%EE%E2%E0%ED%E8%FF&10&0",
                Id = "6236232",
                Amount = 332.62,
                Title = "Видеонаблюдение"
            };

            // List order follows these Add calls, so the account with histories comes first.
            items.Add(account1);                      
            items.Add(account2);
            items.Add(account3);
      
        }

    }
}
