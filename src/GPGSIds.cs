/// <summary>
/// Holds achievement identifiers as string constants: four general ones and one at each of three
/// tiers (apprentice, manipulator, authority) for each of eight crafts, 28 in all. Because every
/// member is a const, the literal is copied into calling code at compile time, so callers must be
/// rebuilt to pick up a changed value. The members are not grouped by craft or tier, so find them
/// by name rather than by position.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Each value is its constant's name in upper case with ID_ inserted after the achievement
	/// prefix, so a value can be matched back to its constant by a text search.
	/// </summary>
	public const string achievement_contender = "ACHIEVEMENT_ID_CONTENDER";

	public const string achievement_bloodcraft_manipulator = "ACHIEVEMENT_ID_BLOODCRAFT_MANIPULATOR";

	public const string achievement_shadowcraft_manipulator = "ACHIEVEMENT_ID_SHADOWCRAFT_MANIPULATOR";

	public const string achievement_bloodcraft_authority = "ACHIEVEMENT_ID_BLOODCRAFT_AUTHORITY";

	public const string achievement_havencraft_authority = "ACHIEVEMENT_ID_HAVENCRAFT_AUTHORITY";

	public const string achievement_havencraft_manipulator = "ACHIEVEMENT_ID_HAVENCRAFT_MANIPULATOR";

	public const string achievement_journeyman = "ACHIEVEMENT_ID_JOURNEYMAN";

	public const string achievement_forestcraft_authority = "ACHIEVEMENT_ID_FORESTCRAFT_AUTHORITY";

	public const string achievement_dragoncraft_authority = "ACHIEVEMENT_ID_DRAGONCRAFT_AUTHORITY";

	public const string achievement_shadowcraft_authority = "ACHIEVEMENT_ID_SHADOWCRAFT_AUTHORITY";

	public const string achievement_swordcraft_authority = "ACHIEVEMENT_ID_SWORDCRAFT_AUTHORITY";

	public const string achievement_dragoncraft_apprentice = "ACHIEVEMENT_ID_DRAGONCRAFT_APPRENTICE";

	public const string achievement_runecraft_apprentice = "ACHIEVEMENT_ID_RUNECRAFT_APPRENTICE";

	public const string achievement_forestcraft_apprentice = "ACHIEVEMENT_ID_FORESTCRAFT_APPRENTICE";

	public const string achievement_forestcraft_manipulator = "ACHIEVEMENT_ID_FORESTCRAFT_MANIPULATOR";

	public const string achievement_portalcraft_authority = "ACHIEVEMENT_ID_PORTALCRAFT_AUTHORITY";

	public const string achievement_neophyte = "ACHIEVEMENT_ID_NEOPHYTE";

	public const string achievement_bloodcraft_apprentice = "ACHIEVEMENT_ID_BLOODCRAFT_APPRENTICE";

	public const string achievement_veteran = "ACHIEVEMENT_ID_VETERAN";

	public const string achievement_dragoncraft_manipulator = "ACHIEVEMENT_ID_DRAGONCRAFT_MANIPULATOR";

	public const string achievement_runecraft_authority = "ACHIEVEMENT_ID_RUNECRAFT_AUTHORITY";

	public const string achievement_havencraft_apprentice = "ACHIEVEMENT_ID_HAVENCRAFT_APPRENTICE";

	public const string achievement_swordcraft_manipulator = "ACHIEVEMENT_ID_SWORDCRAFT_MANIPULATOR";

	public const string achievement_swordcraft_apprentice = "ACHIEVEMENT_ID_SWORDCRAFT_APPRENTICE";

	public const string achievement_runecraft_manipulator = "ACHIEVEMENT_ID_RUNECRAFT_MANIPULATOR";

	public const string achievement_portalcraft_apprentice = "ACHIEVEMENT_ID_PORTALCRAFT_APPRENTICE";

	public const string achievement_portalcraft_manipulator = "ACHIEVEMENT_ID_PORTALCRAFT_MANIPULATOR";

	/// <summary>
	/// Last of the craft-tier entries: each of the eight crafts appears exactly three times in the
	/// list, once per tier.
	/// </summary>
	public const string achievement_shadowcraft_apprentice = "ACHIEVEMENT_ID_SHADOWCRAFT_APPRENTICE";
}
