/*
 * Declares an empty class with no fields or methods.
 */
using BgAnalysis;

public class EventBuildingHelperConfig
{

}
