/*
 * Collects requirement nodes into success and failure lists; MeetsAllRequirements is true exactly
 * when no failure was recorded.
 */
using System.Collections.Generic;
using XLua;

public class RequirementsResult {
    public List<BXmlNode> successes;
    public List<BXmlNode> failures;

    public RequirementsResult() {
        successes = new List<BXmlNode>();
        failures = new List<BXmlNode>();
    }

    public bool MeetsAllRequirements() {
        return failures.Count <= 0;
    }
}
