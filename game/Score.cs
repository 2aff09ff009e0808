/// <summary>
/// One friend's entry on a leaderboard.
/// </summary>
public class Score
{
    public Leaderboard leaderboard;
    public SocialFriend friend;
    public long score;

    public Score(Leaderboard leaderboard, SocialFriend friend, long score)
    {
        this.leaderboard = leaderboard;
        this.friend = friend;
        this.score = score;
    }
}
