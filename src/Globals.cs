// Game state that the rest of the game (ship, enemies, bosses, arches) writes and GameManager reacts to.
public static class Globals
{
    public static int BossKilled;
    public static int BossKilledNext; // Level3's second boss
    public static int BringBoss; // 1 brings the bosses, 2 once they are in
    public static int Shields = 100;
    public static int Health = 100;
    public static int Hit; // 1 while the ship is hit
    public static int Arches; // arches flown through, a shield at 4
}
