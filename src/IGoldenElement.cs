/// <summary>
/// Marks an element whose hit gives golden points (see WallBreaker_Level_GameManager.GoldenElementHit).
/// </summary>
public interface IGoldenElement {
}
