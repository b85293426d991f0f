using UnityEngine;
[Hotfix]

public class HiddenObjectHelperConfig
{
}
