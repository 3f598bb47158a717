/// <summary>
/// Registry slot in Scripts; no pool is kept.
/// </summary>
public class PoolManager {
}
