/// <summary>
/// Groups of teeth, numbered as the map overlay selects them; none is 0, because
/// game.selectedTooth holds a group negated.
/// </summary>
public enum Groups
{
	COMPLETE_DENTITION = 1,
	MAXILLARY_LEFT,
	MAXILLARY_RIGHT,
	MANDIBULAR_LEFT,
	MANDIBULAR_RIGHT,
	MAXILLARY_LEFT_POSTERIORS,
	MAXILLARY_RIGHT_POSTERIORS,
	MANDIBULAR_LEFT_POSTERIORS,
	MANDIBULAR_RIGHT_POSTERIORS,
	MAXILLARY_ANTERIORS,
	MANDIBULAR_ANTERIORS
}
