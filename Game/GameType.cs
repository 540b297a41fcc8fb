/// <summary>
/// The build the game is deployed as (GameManager.GameDeployType): store, region and paid or free.
/// </summary>
public enum GameType
{
    Mobile,
    Demo,
    PolishDemo,
    Premium,
    SinglePlayer,
    WhaleApp,
    Droid3D,
    World,
    WorldDemo,
    WorldFree,
    WorldPaid,
    China,
    ChinaF2P,
    ExpCN
}
