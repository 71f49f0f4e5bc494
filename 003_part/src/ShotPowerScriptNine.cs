/// <summary>
/// Inherits everything from ShotPowerScript unchanged; ShotPowerScriptVideoNine derives from it.
/// </summary>
public class ShotPowerScriptNine : ShotPowerScript
{
}
