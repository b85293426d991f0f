/*
 * An empty configuration class with no fields, constructor or behaviour.
 */
#region xml config class
public class MeleeFollowerHelperConfig
{
	
}

#endregion
