/*
 * Declares a Windows entry component that has no fields or methods.
 */
using UnityEngine;

public class GameEntryWin:MonoBehaviour
{
}
