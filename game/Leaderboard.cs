/*
 * Holds a leaderboard's id, title and picture, all set by the constructor.
 */
using UnityEngine;

public class Leaderboard
{
    public string id;
    public string title;
    public Texture2D image;

    public Leaderboard(string id, string title, Texture2D image)
    {
        this.id = id;
        this.title = title;
        this.image = image;
    }
}
