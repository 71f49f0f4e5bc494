/*
 * Declares a load-finished callback and a two-valued shade flag.
 */
using UnityEngine;

namespace QualeZo
{
    public delegate void LoadFinishDelegate(IResource res, string strResName, object customParam);
    
    public enum HaveShade
    {
        False = 0,
        True = 1
    }
}
