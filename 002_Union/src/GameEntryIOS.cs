/*
 * Holds iOS logging switches; unlike Android, log writing defaults on.
 */
using UnityEngine;

public class GameEntryIOS:MonoBehaviour
{
    public static bool IsLog = true;
    public static QualeZo.LogLevel LogLevelConfig = QualeZo.LogLevel.Fatel;
    public static bool LogWrite = true;
}
