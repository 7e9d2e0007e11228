/// <summary>
/// Holds string constants for seven achievement IDs and two leaderboard IDs, so callers refer to
/// them by name instead of repeating literals; being const, their values are copied into each
/// calling assembly at compile time, so changing one means rebuilding every caller.
/// </summary>
public static class GPGSIds {
    public const string achievement_back_to_school = "ACHIEVEMENT_BACK_TO_SCHOOL_ID";
    public const string leaderboard_football_ceo_challenge = "LEADERBOARD_FOOTBALL_CEO_CHALLENGE_ID";
    public const string achievement_back_on_track = "ACHIEVEMENT_BACK_ON_TRACK_ID";
    public const string achievement_food_glorious_food = "ACHIEVEMENT_FOOD_GLORIOUS_FOOD_ID";
    public const string achievement_helping_hand = "ACHIEVEMENT_HELPING_HAND_ID";
    public const string achievement_selling_stuff = "ACHIEVEMENT_SELLING_STUFF_ID";
    public const string achievement_youre_hired = "ACHIEVEMENT_YOURE_HIRED_ID";
    public const string achievement_ticket_money = "ACHIEVEMENT_TICKET_MONEY_ID";
    public const string leaderboard_football_ceo_pro = "LEADERBOARD_FOOTBALL_CEO_PRO_ID";
}
