/// <summary>
/// Values the game's server sets; these defaults hold while it has not answered.
/// </summary>
public class ServerData
{
    public static bool RewardEnabled = true;
    public static int Reward_FacebookLike = 1000;
}
