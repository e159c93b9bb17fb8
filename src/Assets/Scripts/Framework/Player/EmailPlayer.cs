/*
 * A player with nothing beyond the base class; ToString only names the type.
 */
using UnityEngine;

public class EmailPlayer : AbstractPlayer
{
    public override string ToString()
    {
        return string.Format("[EmailPlayer]");
    }
}
