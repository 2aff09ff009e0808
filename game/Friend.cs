/*
 * Holds a friend's name, fixed at construction, and a score that can be changed later; the
 * name-only constructor leaves the score at 0.
 */
using UnityEngine;

public class Friend
{
    private string _name;
    public string Name
    {
        get
        {
            return _name;
        }
    }

    public Friend(string name)
    {
        _name = name;
    }

    public Friend(string name, int score)
        : this(name)
    {
        _score = score;
    }

    private int _score;
    public int Score
    {
        get 
        {
            return _score;
        }
        set
        {
            _score = value;
        }
    }
}
