/*
 * Wraps a Dragon for ranking. It reads XP, colour, name and the user flag from the dragon and
 * re-raises the dragon's EarnXP with itself as sender. Destroy must be called to drop that
 * subscription.
 */
using UnityEngine;
using System;

public class Player
{
    readonly Dragon dragon;

    public event Action<Player, int> EarnXP;

    public int ID => dragon.GetInstanceID();

    public int Position { get; private set; }

    public int XP => dragon.XP;

    public Color Color => dragon.Color;

    public string Name => dragon.Name;

    public bool IsUser => dragon.IsPlayer;

    public Player(Dragon dragon, int position)
    {
        this.dragon = dragon;
        Position = position;

        dragon.EarnXP += OnXP;
    }

    void OnXP(int xp)
    {
        EarnXP?.Invoke(this, xp);
    }

    public void Destroy()
    {
        dragon.EarnXP -= OnXP;
    }

    public void MoveUp() => Position--;

    public void MoveDown() => Position++;
}
