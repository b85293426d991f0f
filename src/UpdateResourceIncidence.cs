/// <summary>
/// Records the amount a resource had before a purchase changed it.
/// </summary>
public static class UpdateResourceIncidence
{
    public static void AddIncidece(int previousAmount, TagEnum resource)
    {
        Incidence.Add("update " + resource + " from " + previousAmount);
    }
}
