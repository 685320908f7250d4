/*
 * Holds the game mode, persisted under "gameMode", and a one-shot bigger-start flag, and forwards
 * game results with the current mode through Finished.
 */
using System;

public class PlayInfo
{
    public event System.Action<int, int, int, int, GameMode> Finished;

    private GameMode m_Mode = GameMode.Invalid;

    public GameMode Mode
    {
        get
        {
            // Loaded from storage only while the cached value is Invalid, and the setter keeps
            // cache and storage equal.
            if (m_Mode == GameMode.Invalid)
            {
                m_Mode = (GameMode)Drakesio.Local.GetInt("gameMode");
            }

            return m_Mode;
        }
        set
        {
            Drakesio.Local.SetInt("gameMode", (int)value);

            m_Mode = value;
        }
    }

    private bool m_BiggerStart;

    public bool BiggerStart
    {
        get
        {
            // Reading clears the flag: after it is set to true, the first read gives true and
            // later reads give false.
            var val = m_BiggerStart;
            m_BiggerStart = false;

            return val;
        }
        set => m_BiggerStart = value;
    }

    //
    // Functions
    //

    public void GameFinished(int position, int xp, int kills, int level)
    {
        Finished?.Invoke(position, xp, kills, level, Mode);
    }
}
