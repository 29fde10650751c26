/*
 * Notification contract where every member is read-only except Color, which is the only one with a
 * setter.
 */
using System;

namespace Welnolin.SmartCitySpace.Models
{
    public interface INotification : IId
    {
        string Header { get; }
        string Text { get; }
        string UnicodeIcon { get; }
        string Color { get; set; }
        bool IsRead { get; }
        DateTime DateTime { get; }
        string Address { get; }
        bool IsUrgent { get; }
    }
}
