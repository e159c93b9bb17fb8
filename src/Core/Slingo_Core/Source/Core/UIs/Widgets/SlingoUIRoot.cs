/*
 * NGUI UIRoot subclass whose only constructor just calls the base.
 */
using UnityEngine;

public class SlingoUIRoot : UIRoot
{
    public SlingoUIRoot() : base()
    {
    }
}
