/*
 * Builds the query parameters for an alliance-list request in a string-keyed dictionary. Each
 * setter writes one key and replaces any earlier value. GetParameters returns the live dictionary,
 * so later setter calls still change it.
 */
using XLua;
using System.Collections.Generic;

[Hotfix]
public class GetAlliancesListTELRILIOParameters
{
    public enum Privacy { PUBLIC, PRIVATE, HIDDEN }

    private Dictionary<string, object> queryParameters;

    public GetAlliancesListTELRILIOParameters()
    {
        queryParameters = new Dictionary<string, object>();
    }

    public Dictionary<string, object> GetParameters()
    {
        return queryParameters;
    }

    public void SetSearch(string search)
    {
        queryParameters["search_like"] = search;
    }

    public void SetReturnSize(int size)
    {
        queryParameters["return_size"] = size;
    }

    public void SetClean(bool clean)
    {
        queryParameters["clean"] = clean;
    }

    public void SetMaxMemberCount(int count)
    {
        queryParameters["member_count"] = count;
    }

    public void SetRatingRequirement(int rating)
    {
        queryParameters["rating_requirement"] = rating;
    }

    public void SetPrivacy(Privacy privacy)
    {
        // Stores the enum name as text, for example "PRIVATE", not its number.
        queryParameters["privacy"] = privacy.ToString();
    }
}
