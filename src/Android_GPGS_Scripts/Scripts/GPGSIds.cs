/*
 * Holds achievement identifiers as compile-time string constants, one per achievement, so other
 * code can refer to each by a field name instead of a literal.
 */
using UnityEngine;

public static class GPGSIds {

    /// <summary>
    /// Being const, each value is copied into the calling code at compile time, so changing one
    /// means recompiling the code that uses it.
    /// </summary>
    public const string achievement_soccer_hobbyist = "ACHIEVEMENT_ID_SOCCER_HOBBYIST";
    public const string achievement_soccer_professional = "ACHIEVEMENT_ID_SOCCER_PROFESSIONAL";
    public const string achievement_master_upgrader = "ACHIEVEMENT_ID_MASTER_UPGRADER";
    public const string achievement_beginner_completionist = "ACHIEVEMENT_ID_BEGINNER_COMPLETIONIST";
    public const string achievement_show_them_your_moves = "ACHIEVEMENT_ID_SHOW_THEM_YOUR_MOVES";
    public const string achievement_friendship_is_magic = "ACHIEVEMENT_ID_FRIENDSHIP_IS_MAGIC";
    public const string achievement_beginner_upgrader = "ACHIEVEMENT_ID_BEGINNER_UPGRADER";
    public const string achievement_catch_them_all = "ACHIEVEMENT_ID_CATCH_THEM_ALL";
    public const string achievement_master_completionist = "ACHIEVEMENT_ID_MASTER_COMPLETIONIST";
}
