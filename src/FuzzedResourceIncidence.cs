/// <summary>
/// Records a resource amount offered for purchase, still in its encoded form.
/// </summary>
public static class FuzzedResourceIncidence
{
    public static void AddIncidece(FuzzedInt amount, TagEnum resource)
    {
        Incidence.Add("fuzzed " + resource + " " + amount.checksum);
    }
}
