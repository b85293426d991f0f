/// <summary>
/// What an audio clip is played for. Audio configs name these as strings (AudioClipActionHelper
/// parses them ignoring case); Null is the default and the value for an unknown name.
/// </summary>
public enum AudioClipAction
{
	Null,
	Activate,
	Attack,
	Celebrate,
	Clear,
	Die,
	Finish,
	GatherFood,
	GatherGold,
	GatherOil,
	Hurt,
	Invalid,
	OnFire,
	Place,
	Plant,
	ShootGun,
	Tap,
	ThrowSpear,
	Train,
	Upgrade,
	WonderStage1,
	WonderStage2,
	WonderStage3,
	WonderStage4,
	WonderStage5,
	Work,
}
