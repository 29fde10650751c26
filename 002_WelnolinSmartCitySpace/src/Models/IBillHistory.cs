/*
 * Bill history entry: Id, currency amount, timestamp, bill file URL and title.
 */
using System;

namespace Welnolin.SmartCitySpace.Models
{
    public interface IBillHistory : IId, ICurrency
    {
        DateTime DateTime { get; }
        string BillFileUrl { get; }
        string Title { get; }

    }
}
