/*
 * Payment history entry: Id, currency amount, timestamp and a confirmation flag.
 */
using System;

namespace Welnolin.SmartCitySpace.Models
{
    public interface IPaymentHistory : IId, ICurrency
    {
        DateTime DateTime { get; }
        bool IsConfirmed { get; }

    }
}
