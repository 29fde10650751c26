namespace Welnolin.SmartCitySpace
{
    /// <summary>
    /// Marks types whose members the debug dumps (ToStringMembers, WhatsNotDone) follow into.
    /// </summary>
    public interface ITracable
    {
    }
}
