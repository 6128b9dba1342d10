/// <summary>
/// String constants that identify Google Play Games entries: two leaderboards and ten achievements.
/// Callers pass these named IDs instead of literal strings. Because the fields are const, the C#
/// compiler embeds their values in every caller at compile time. A changed value therefore reaches
/// other assemblies only after they are rebuilt.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_multiplayer_wins = "<leaderboard_multiplayer_wins_id>";
    public const string leaderboard_max_distance_travelled = "<leaderboard_max_distance_travelled_id>";
    public const string achievement_jetsetgo = "<achievement_jetsetgo_id>";
    public const string achievement_death_master = "<achievement_death_master_id>";
    public const string achievement_super_power = "<achievement_super_power_id>";
    public const string achievement_marathon = "<achievement_marathon_id>";
    public const string achievement_road_trip = "<achievement_road_trip_id>";
    public const string achievement_bullseye = "<achievement_bullseye_id>";
    public const string achievement_immortality = "<achievement_immortality_id>";
    public const string achievement_super_hero = "<achievement_super_hero_id>";
    public const string achievement_veteran = "<achievement_veteran_id>";
    public const string achievement_big_spender = "<achievement_big_spender_id>";
}
