/*
 * Collects ITMParameterItem entries in insertion order in a list whose reference never changes,
 * alongside a SubmitUnits flag that defaults to false.
 */
namespace GameControlService.Features;

public class ITMParameterCommando
{
    public List<ITMParameterItem> Parameters { get; } = new();

    public bool SubmitUnits;

    public ITMParameterCommando(bool submitUnits = false)
    {
        SubmitUnits = submitUnits;
    }

    public void AddParamter(ITMParameterItem item)
    {
        Parameters.Add(item);
    }
}
