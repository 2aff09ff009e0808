/*
 * Holds a friend's name, id and picture, all set together by the constructor.
 */
using UnityEngine;

public class SocialFriend
{
    public string name;
    public string id;
    public Texture2D picture;

    public SocialFriend(string name, string id, Texture2D picture)
    {
        this.name = name;
        this.id = id;
        this.picture = picture;
    }
}
