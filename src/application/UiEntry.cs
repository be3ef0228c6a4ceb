/*
 * Names a UI event with an optional sender and arguments and a settable Handled flag; ToString
 * returns the name.
 */
namespace SyncPlanLite.application;

public sealed record UiEntry(string Name, object? Sender = null, object? Args = null) : IEntryRequest
{
    public bool Handled { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
