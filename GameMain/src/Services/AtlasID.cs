/// <summary>
/// 台球场景的图集：ResourceManager.getSpriteFromAtlas 按它找图集
/// </summary>
public enum BallAtlasID
{
    battle,
    battleTable,
    ui,
}

/// <summary>
/// 大厅的图集
/// </summary>
public enum HallAtlasID
{
    ui_BackGround,
    ui_GameUi,
    ui_atlas_5,
}

/// <summary>
/// 公共图集
/// </summary>
public enum CommonAtlasID
{
    CommonSkin,
    CommonWidget,
    base_common,
    login,
}
