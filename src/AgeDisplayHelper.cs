public class AgeDisplayHelper : IHelper
{
    private EntityController ec;

    public AgeDisplayHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public AgeDisplayHelperConfig Config()
    {
        return ec.c.ageDisplayHelperConfig;
    }

    public void OnAddedToSimulation()
    {
        UpdateAgeDisplay();
    }

    public void UpdateAgeDisplay()
    {
        string state = string.Empty;

        // Level 0 clears the look; any other age picks a state named after that age.
        int level = ec.GetAge(); //This is a HEURISTIC that whatever level building's state is determined by the AGE of the player's city NOT the level of that building.

        if (level == 0)
        {
			ec.display.RemoveCurrentState();
        }
        else 
        {
            state = "level_" + level.ToString();

            // Additional ID
            if (Config().nationSpecific && level >= Config().nationLevel)
            {
                // A nation prefix is applied only when the config enables it and the age has
                // reached nationLevel.
                if (NationConfig.GetBuildingArtSetPrefix(ec) != string.Empty)
                {
                    state = NationConfig.GetBuildingArtSetPrefix(ec) + "_" + state;
                }
            }

            // Possibly show a random version of this level
            int rand = Util.RandomRange(1, Config().randomAssetNumber + 2); // start randIndex at 1 because our entityType has a default visual asset
            if (Config().randomAssetNumber > 1)
            {
                if (ec.display.HasState(state + "_" + rand))
                {
                    ec.display.changeState(state + "_" + rand);
                }
                else if (ec.display.HasState(state))
                {
                    ec.display.changeState(state);
                }
            }
            else
            {
                if (ec.display.HasState(state))
                {
                    ec.display.changeState(state);
                }
            }
        }
    }
}
