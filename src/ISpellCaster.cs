/// <summary>
/// Implemented by anything that can supply a spell button configuration.
/// </summary>
public interface ISpellCaster {
	SpellButtonConfig GetSpellButtonConfig();
}
