/*
 * Declares an empty class that holds no fields, properties or methods.
 */
using XLua;

public class TechnologyHelperConfig
{

}
